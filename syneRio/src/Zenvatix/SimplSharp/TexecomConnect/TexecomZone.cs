using Crestron.SimplSharp;
using syneRio;

namespace Zenvatix.SimplSharp.TexecomConnect
{
    /// <summary>
    /// Represents a Texecom alarm zone
    /// </summary>
    public class TexecomZone
    {
        /// <summary>
        /// The delegate for all alarm zone feedback signals
        /// </summary>
        /// <param name="isSet">True if the state is set, false if the state is cleared</param>
        public delegate void ZoneInfoDelegate(ushort isSet);
        private bool pZoneSecure;
        private bool pZoneActive;
        private bool pZoneTamper;
        private bool pZoneShort;
        private bool pZoneFault;
        private bool pZoneFailedTest;
        private bool pZoneAlarmed;
        private bool pZoneManBypass;
        private bool pZoneAutoBypass;
        private bool pZoneMasked;
        private int pZone;
        private ZoneInfoDelegate secureChange;
        private ZoneInfoDelegate activeChange;
        private ZoneInfoDelegate tamperChange;
        private ZoneInfoDelegate shortChange;
        private ZoneInfoDelegate faultChange;
        private ZoneInfoDelegate failedTestChange;
        private ZoneInfoDelegate alarmedChange;
        private ZoneInfoDelegate manualBypassChange;
        private ZoneInfoDelegate autoBypassChange;
        private ZoneInfoDelegate maskedChange;

        public TexecomZone()
        {

        }

        /// <summary>
        /// Gets or Sets the number of the zone
        /// </summary>
        public int Zone
        {
            get { return pZone; }
            set { pZone = value; }
        }
        /// <summary>
        /// The callback for Secure changes. ON = secure, OFF = not secure
        /// </summary>
        public ZoneInfoDelegate Secure
        {
            get { return secureChange; }
            set { secureChange = value; }
        }

        /// <summary>
        /// The callback for Active changes. ON = set, OFF = cleared
        /// </summary>
        public ZoneInfoDelegate Active
        {
            get { return activeChange; }
            set { activeChange = value; }
        }

        /// <summary>
        /// The callback for Tamper changes. ON = set, OFF = cleared
        /// </summary>
        public ZoneInfoDelegate Tamper
        {
            get { return tamperChange; }
            set { tamperChange = value; }
        }

        /// <summary>
        /// The callback for Short changes. ON = set, OFF = cleared
        /// </summary>
        public ZoneInfoDelegate Short
        {
            get { return shortChange; }
            set { shortChange = value; }
        }

        /// <summary>
        /// The callback for Fault changes. ON = set, OFF = cleared
        /// </summary>
        public ZoneInfoDelegate Fault
        {
            get { return faultChange; }
            set { faultChange = value; }
        }

        /// <summary>
        /// The callback for FailedTest changes. ON = set, OFF = cleared
        /// </summary>
        public ZoneInfoDelegate FailedTest
        {
            get { return failedTestChange; }
            set { failedTestChange = value; }
        }

        /// <summary>
        /// The callback for Alarmed changes. ON = set, OFF = cleared
        /// </summary>
        public ZoneInfoDelegate Alarmed
        {
            get { return alarmedChange; }
            set { alarmedChange = value; }
        }

        /// <summary>
        /// The callback for ManualBypass changes. ON = set, OFF = cleared
        /// </summary>
        public ZoneInfoDelegate ManualBypass
        {
            get { return manualBypassChange; }
            set { manualBypassChange = value; }
        }

        /// <summary>
        /// The callback for AutoBypass changes. ON = set, OFF = cleared
        /// </summary>
        public ZoneInfoDelegate AutoBypass
        {
            get { return autoBypassChange; }
            set { autoBypassChange = value; }
        }

        /// <summary>
        ///  The callback for Masked changes. ON = set, OFF = cleared
        /// </summary>
        public ZoneInfoDelegate Masked
        {
            get { return maskedChange; }
            set { maskedChange = value; }
        }

        /// <summary>
        /// Initialises the instance of TexecomZone
        /// </summary>
        /// <param name="zone">The zone number to monitor</param>
        public void Initialise(ushort zone)
        {
            // Zone is assigned before the handler is added, so updates are filtered against the
            // new number.
            Zone = zone;
            StatusDispatcher.AddStatusHandler(new StatusDispatcher.SecurityStatusHandler(OnSecurityStatus));
            StatusDispatcher.RegisterZone(zone);
        }

        /// <summary>
        /// Runs for every status update the dispatcher raises. Each callback fires only when its
        /// flag differs from the last value seen for this zone.
        /// </summary>
        private void OnSecurityStatus(object sender, SecurityStatusArgs e)
        {
            // Updates for other zone numbers are ignored, so the cached flags only ever hold this
            // zone's state.
            if (e.ZoneId() == Zone)
            {
                // The checks must run before the cached flags are overwritten below; otherwise old
                // and new would always match and no callback would fire. All flags start false, so
                // the first update reports only the states that are already set.
                CheckStateChange(Secure, pZoneSecure, e.IsSecure()); //ON = Secure, OFF = Not Secure
                CheckStateChange(Active, pZoneActive, e.IsActive());
                CheckStateChange(Tamper, pZoneTamper, e.IsTampered());
                CheckStateChange(Short, pZoneShort, e.IsShort());
                CheckStateChange(Fault, pZoneFault, e.IsZoneInFault());
                CheckStateChange(FailedTest, pZoneFailedTest, e.IsFailedTest());
                CheckStateChange(Alarmed, pZoneAlarmed, e.IsAlarmed());
                CheckStateChange(ManualBypass, pZoneManBypass, e.IsManualBypassed());
                CheckStateChange(AutoBypass, pZoneAutoBypass, e.IsAutoBypassed());
                CheckStateChange(Masked, pZoneMasked, e.IsZoneMasked());
                // Cached flags are updated even when a callback is null, so a callback attached
                // later reports only later changes, not the current state.
                pZoneSecure = e.IsSecure();
                pZoneActive = e.IsActive();
                pZoneTamper = e.IsTampered();
                pZoneShort = e.IsShort();
                pZoneFault = e.IsZoneInFault();
                pZoneFailedTest = e.IsFailedTest();
                pZoneAlarmed = e.IsAlarmed();
                pZoneManBypass = e.IsManualBypassed();
                pZoneAutoBypass = e.IsAutoBypassed();
                pZoneMasked = e.IsZoneMasked();
            }
        }

        private void CheckStateChange(ZoneInfoDelegate callback, bool oldState, bool newState)
        {
            // A missing callback is skipped silently.
            if (callback == null)
            {
                return;
            }

            if (oldState != newState)
            {
                // Maps to 1 for set and 0 for cleared, matching the ushort the delegate takes.
                callback(newState ? (ushort)1 : (ushort)0);
            }
        }

        /// <summary>
        /// Omits the zone on the panel
        /// </summary>
        public void OmitZone()
        {
            // Zone stays 0 until Initialise or the setter assigns it, so this sends 0 until then.
            StatusDispatcher.GetConnectManager().OmitZone(Zone);
        }

        /// <summary>
        /// Unomits the zone on the panel
        /// </summary>
        public void UnomitZone()
        {
            StatusDispatcher.GetConnectManager().UnomitZone(Zone);
        }

    }
}
