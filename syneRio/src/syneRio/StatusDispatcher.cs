/*
 * Routes panel state to subscribers through two static multicast delegates and keeps the shared
 * subscription registry. Handlers are added and removed through synchronized methods.
 * RaiseSecurityStatus and RaisePanelStatus turn a raw zone flag value or an area state into event
 * args and invoke every handler with a null sender. The class also holds the single
 * TexecomConnectManager. It records which zones and areas are subscribed, each list under its own
 * CCriticalSection, and tracks the highest id seen, which GetMaxZoneId and GetMaxAreaId return.
 */
using Crestron.SimplSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Zenvatix.SimplSharp.TexecomConnect;

namespace syneRio
{
  /// <summary>
  /// Provides a way of registering and de-registering for events easily.
  /// </summary>
  internal static class StatusDispatcher
  {
    private static CCriticalSection _armStateSubsLock = new CCriticalSection();
    private static List<int> _armStateSubscribers = new List<int>();
    /// <summary>
    /// Starts at 1, so GetMaxAreaId reports at least area 1 before any area registers. The zone
    /// maximum starts at 0.
    /// </summary>
    private static int maxAreaSubscribed = 1;

    private static CCriticalSection _zoneStateSubsLock = new CCriticalSection();
    private static List<int> _zoneStateSubscribers = new List<int>();
    private static int maxZoneSubscribed = 0;

    private static StatusDispatcher.SecurityStatusHandler zoneStateResponse;

    /// <summary>
    /// MethodImplOptions.Synchronized on a static method locks on the type, so concurrent adds and
    /// removes do not lose handlers.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static void AddStatusHandler(StatusDispatcher.SecurityStatusHandler handler)
    {
      zoneStateResponse += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static void RemoveStatusHandler(StatusDispatcher.SecurityStatusHandler handler)
    {
      zoneStateResponse -= handler;
    }

    public static void RaiseSecurityStatus(int zone, TexecomProtocol.ZoneStatusFlags zoneState)
    {
      // Copying the delegate to a local means a handler removed on another thread after the null
      // check cannot cause a call on null.
      StatusDispatcher.SecurityStatusHandler zoneStateResponse = StatusDispatcher.zoneStateResponse;
      if (zoneStateResponse == null)
        return;
      SecurityStatusArgs args = new SecurityStatusArgs();
      args.ZoneId(zone);
      // The low two bits form one state, masked with Short (3). A raw value of 0x11 gives state 1,
      // so IsActive and IsAlarmed are true and IsSecure is false. The remaining flags are each
      // tested as single bits.
      args.IsSecure((zoneState & TexecomProtocol.ZoneStatusFlags.Short) == 0);
      args.IsActive((zoneState & TexecomProtocol.ZoneStatusFlags.Short) == TexecomProtocol.ZoneStatusFlags.Active);
      args.IsTampered((zoneState & TexecomProtocol.ZoneStatusFlags.Short) == TexecomProtocol.ZoneStatusFlags.Tampered);
      args.IsShort((zoneState & TexecomProtocol.ZoneStatusFlags.Short) == TexecomProtocol.ZoneStatusFlags.Short);
      args.IsZoneInFault((zoneState & TexecomProtocol.ZoneStatusFlags.ZoneInFault) != 0);
      args.IsFailedTest((zoneState & TexecomProtocol.ZoneStatusFlags.FailedTest) != 0);
      args.IsAlarmed((zoneState & TexecomProtocol.ZoneStatusFlags.Alarmed) != 0);
      args.IsManualBypassed((zoneState & TexecomProtocol.ZoneStatusFlags.ManualBypassed) != 0);
      args.IsAutoBypassed((zoneState & TexecomProtocol.ZoneStatusFlags.AutoBypassed) != 0);
      args.IsZoneMasked((zoneState & TexecomProtocol.ZoneStatusFlags.ZoneMasked) != 0);
      zoneStateResponse(null, args);
    }

    private static StatusDispatcher.PanelStatusHandler armStateResponse;

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static void AddPanelHandler(StatusDispatcher.PanelStatusHandler handler)
    {
      armStateResponse += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static void RemovePanelHandler(StatusDispatcher.PanelStatusHandler handler)
    {
      armStateResponse -= handler;
    }

    /// <summary>
    /// Each flag is true for exactly one AreaState value. The area number is carried in AreaId.
    /// </summary>
    public static void RaisePanelStatus(int area, TexecomProtocol.AreaState state)
    {
      StatusDispatcher.PanelStatusHandler armStateResponse = StatusDispatcher.armStateResponse;
      if (armStateResponse == null)
        return;
      PanelStatusArgs args = new PanelStatusArgs();
      args.AreaId(area);
      args.IsDisarmed(state == TexecomProtocol.AreaState.Disarmed);
      args.IsArmed(state == TexecomProtocol.AreaState.Armed);
      args.IsInEntry(state == TexecomProtocol.AreaState.InEntry);
      args.IsInExit(state == TexecomProtocol.AreaState.InExit);
      args.IsInAlarm(state == TexecomProtocol.AreaState.InAlarm);
      args.IsPartArmed(state == TexecomProtocol.AreaState.PartArmed);
      armStateResponse(null, args);
    }

    private static TexecomConnectManager connectManager = null;

    /// <summary>
    /// Only the first registration is kept. A second call throws, and nothing here clears the slot.
    /// </summary>
    internal static void RegisterConnectManager(TexecomConnectManager moduleInstance)
    {
      if (StatusDispatcher.connectManager == null)
      {
        StatusDispatcher.connectManager = moduleInstance;
        return;
      }
      throw new InvalidOperationException("You're attempting to register TWO Texecom instances - this isn't supported");
    }

    internal static TexecomConnectManager GetConnectManager()
    {
      return StatusDispatcher.connectManager;
    }

    /// <summary>
    /// Duplicate areas are ignored, and the maximum only grows, so it stays at the highest area
    /// ever registered.
    /// </summary>
    internal static void RegisterArea(int areaToSubscribe)
    {
      try
      {
        _armStateSubsLock.Enter();
        if (!_armStateSubscribers.Contains(areaToSubscribe))
        {
          _armStateSubscribers.Add(areaToSubscribe);
          maxAreaSubscribed = Math.Max(maxAreaSubscribed, areaToSubscribe);
        }
      }
      finally
      {
        _armStateSubsLock.Leave();
      }
    }

    /// <summary>
    /// Follows the same rules as RegisterArea, under the zone lock.
    /// </summary>
    internal static void RegisterZone(int zoneToSubscribe)
    {
      try
      {
        _zoneStateSubsLock.Enter();
        if (!_zoneStateSubscribers.Contains(zoneToSubscribe))
        {
          _zoneStateSubscribers.Add(zoneToSubscribe);
          maxZoneSubscribed = Math.Max(maxZoneSubscribed, zoneToSubscribe);
        }
      }
      finally
      {
        _zoneStateSubsLock.Leave();
      }
    }

    /// <summary>
    /// The stored int is cast to ushort, and its value is the highest zone id registered so far.
    /// </summary>
    public static ushort GetMaxZoneId()
    {
      return (ushort) StatusDispatcher.maxZoneSubscribed;
    }

    public static ushort GetMaxAreaId()
    {
      return (ushort) StatusDispatcher.maxAreaSubscribed;
    }

    /// <summary>
    /// delegate for handling Zone-state EventArgs objects (see SecurityStatusArgs), encapsulates info on the zone the event applies to
    /// and a boolean for each of the various states the zone can now transition to 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="zoneState"></param>
    public delegate void SecurityStatusHandler(object sender, SecurityStatusArgs zoneState);

    /// <summary>
    /// delegate for handling Area-state EventArgs objects (see PanelStatusArgs)
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="armState"></param>
    public delegate void PanelStatusHandler(object sender, PanelStatusArgs armState);
  }
}
