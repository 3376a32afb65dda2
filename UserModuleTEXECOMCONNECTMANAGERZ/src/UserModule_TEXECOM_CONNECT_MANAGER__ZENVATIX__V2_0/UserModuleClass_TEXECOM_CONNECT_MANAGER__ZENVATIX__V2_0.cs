/*
 * Bridges a Crestron control program to a Texecom alarm panel by wrapping one
 * TexecomConnectManager instance behind digital inputs, digital, analog and serial outputs, and
 * four setup parameters. Rising edges on the inputs become calls on the manager: connect,
 * disconnect, zone or display requests, a debug flag, and virtual keypad presses that each send a
 * fixed numeric key code. Going the other way, the manager reports back through three delegates
 * that FunctionMain wires to ONCLIENTSTATUSCHANGED, ONCLIENTMESSAGE and ONLCDDISPLAYUPDATED, which
 * write to the outputs. The manager is created in LogosSimplSharpInitialize. FunctionMain then
 * attaches the callbacks, initialises the manager from the parameters, and applies any CONNECT or
 * DEBUG level that is already high at startup.
 */
using System;
using Crestron.SimplSharp;
using Crestron.Logos.SplusObjects;
using Crestron.Logos.SplusLibrary;
using Zenvatix.SimplSharp.TexecomConnect;

namespace UserModule_TEXECOM_CONNECT_MANAGER__ZENVATIX__V2_0
{
    /// <summary>
    /// Holds the signal objects, the event handlers and the shared manager field G_TEXE. Every
    /// handler goes through G_TEXE, so G_TEXE must have been assigned before any input event is
    /// dispatched.
    /// </summary>
    public class UserModuleClass_TEXECOM_CONNECT_MANAGER__ZENVATIX__V2_0 : SplusObject
    {
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        
        
        /// <summary>
        /// Each input index is both the signal's join position and the key used when it is added to
        /// m_DigitalInputList in LogosSplusInitialize. The indices run without gaps from 0 to 27,
        /// so changing one means changing its registration and its neighbours.
        /// </summary>
        const uint CONNECT__DigitalInput__ = 0;
        const uint DEBUG__DigitalInput__ = 1;
        const uint REQUESTZONESTATE__DigitalInput__ = 2;
        const uint REQUESTLCDDISPLAY__DigitalInput__ = 3;
        const uint AUTOUPDATELCDDISPLAY__DigitalInput__ = 4;
        const uint VKP_1__DigitalInput__ = 5;
        const uint VKP_2__DigitalInput__ = 6;
        const uint VKP_3__DigitalInput__ = 7;
        const uint VKP_4__DigitalInput__ = 8;
        const uint VKP_5__DigitalInput__ = 9;
        const uint VKP_6__DigitalInput__ = 10;
        const uint VKP_7__DigitalInput__ = 11;
        const uint VKP_8__DigitalInput__ = 12;
        const uint VKP_9__DigitalInput__ = 13;
        const uint VKP_0__DigitalInput__ = 14;
        const uint VKP_YES__DigitalInput__ = 15;
        const uint VKP_NO__DigitalInput__ = 16;
        const uint VKP_UP__DigitalInput__ = 17;
        const uint VKP_DOWN__DigitalInput__ = 18;
        const uint VKP_MENU__DigitalInput__ = 19;
        const uint VKP_RESET__DigitalInput__ = 20;
        const uint VKP_AREA__DigitalInput__ = 21;
        const uint VKP_OMIT__DigitalInput__ = 22;
        const uint VKP_PART__DigitalInput__ = 23;
        const uint VKP_CHIME__DigitalInput__ = 24;
        const uint VKP_PA__DigitalInput__ = 25;
        const uint VKP_MEDICAL__DigitalInput__ = 26;
        const uint VKP_FIRE__DigitalInput__ = 27;
        /// <summary>
        /// Outputs have their own numbering, separate from the inputs. The analog output and the
        /// three string outputs share the AnalogSerialOutput sequence, so the first string output
        /// takes index 1 rather than 0.
        /// </summary>
        const uint LICENCEKEYVERIFIED__DigitalOutput__ = 0;
        const uint LOGGEDIN__DigitalOutput__ = 1;
        const uint CONNECTIONSTATUS__POUND____AnalogSerialOutput__ = 0;
        const uint DIAGNOSTICS__DOLLAR____AnalogSerialOutput__ = 1;
        const uint LCDLINE1__DOLLAR____AnalogSerialOutput__ = 2;
        const uint LCDLINE2__DOLLAR____AnalogSerialOutput__ = 3;
        /// <summary>
        /// Parameter indices start at 10 and are distinct from the input and output indices. All
        /// four are read once, by the Initialise call in FunctionMain.
        /// </summary>
        const uint IPADDRESS__Parameter__ = 10;
        const uint IPPORT__Parameter__ = 11;
        const uint UDLPASSWORD__Parameter__ = 12;
        const uint OFFLINEKEY__Parameter__ = 13;
        /// <summary>
        /// These fields stay null until LogosSplusInitialize creates them. Any code that runs
        /// before that method must not touch them.
        /// </summary>
        DigitalInput CONNECT;
        DigitalInput DEBUG;
        DigitalInput REQUESTZONESTATE;
        DigitalInput REQUESTLCDDISPLAY;
        DigitalInput AUTOUPDATELCDDISPLAY;
        DigitalInput VKP_1;
        DigitalInput VKP_2;
        DigitalInput VKP_3;
        DigitalInput VKP_4;
        DigitalInput VKP_5;
        DigitalInput VKP_6;
        DigitalInput VKP_7;
        DigitalInput VKP_8;
        DigitalInput VKP_9;
        DigitalInput VKP_0;
        DigitalInput VKP_YES;
        DigitalInput VKP_NO;
        DigitalInput VKP_UP;
        DigitalInput VKP_DOWN;
        DigitalInput VKP_MENU;
        DigitalInput VKP_RESET;
        DigitalInput VKP_AREA;
        DigitalInput VKP_OMIT;
        DigitalInput VKP_PART;
        DigitalInput VKP_CHIME;
        DigitalInput VKP_PA;
        DigitalInput VKP_MEDICAL;
        DigitalInput VKP_FIRE;
        DigitalOutput LICENCEKEYVERIFIED;
        DigitalOutput LOGGEDIN;
        AnalogOutput CONNECTIONSTATUS__POUND__;
        StringOutput DIAGNOSTICS__DOLLAR__;
        StringOutput LCDLINE1__DOLLAR__;
        StringOutput LCDLINE2__DOLLAR__;
        StringParameter IPADDRESS;
        UShortParameter IPPORT;
        StringParameter UDLPASSWORD;
        StringParameter OFFLINEKEY;
        /// <summary>
        /// The single manager is shared by all handlers and callbacks in this class. It is assigned
        /// in LogosSimplSharpInitialize and is null before that, so a handler that ran earlier
        /// would fail inside its try block.
        /// </summary>
        TexecomConnectManager G_TEXE;
        /// <summary>
        /// Together with CONNECT_OnRelease_1 this makes the connection follow the level of CONNECT:
        /// a rising edge connects and a falling edge disconnects. A push that arrives while already
        /// connected simply calls Connect again. Nothing here guards against it.
        /// </summary>
        object CONNECT_OnPush_0 ( Object __EventInfo__ )
        {
            // The runtime passes the event as an object, so it is cast back here. The same
            // argument is handed to ObjectFinallyHandler so the thread started for this event is
            // closed out.
            SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
            try
            {
                // Starts the execution context for this event thread. Every handler in this class
                // opens with the same call before touching G_TEXE.
                SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                						
            __context__.SourceCodeLine = 116;
            G_TEXE.Connect ( ) ; 
            
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(__SignalEventArg__); }
            // The runtime's handler signature requires an object return. Every handler returns the
            // module itself.
            return this;
            
        }
        
    /// <summary>
    /// Releasing CONNECT always asks the manager to disconnect, whatever state the connection is
    /// in.
    /// </summary>
    object CONNECT_OnRelease_1 ( Object __EventInfo__ )
    {
        SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
            
            __context__.SourceCodeLine = 117;
            G_TEXE.Disconnect ( ) ; 
            
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler(__SignalEventArg__); }
        return this;
        
    }
    
/// <summary>
/// This is a one-shot request. No release handler is registered for this input, so only the rising
/// edge has any effect and holding the input high sends nothing more.
/// </summary>
object REQUESTZONESTATE_OnPush_2 ( Object __EventInfo__ )
{
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 118;
        G_TEXE.RequestZoneState ( ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

/// <summary>
/// Like the zone request, this fires once per rising edge of REQUESTLCDDISPLAY. The lines that come
/// back arrive later through the LCDDisplayUpdated callback, not as a return value.
/// </summary>
object REQUESTLCDDISPLAY_OnPush_3 ( Object __EventInfo__ )
{
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 119;
        G_TEXE.RequestLCDDisplay ( ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

/// <summary>
/// Paired with AUTOUPDATELCDDISPLAY_OnRelease_5, this keeps automatic display updates on for
/// exactly as long as the input is held high.
/// </summary>
object AUTOUPDATELCDDISPLAY_OnPush_4 ( Object __EventInfo__ )
{
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 121;
        G_TEXE.AutoUpdateDisplayOn ( ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

object AUTOUPDATELCDDISPLAY_OnRelease_5 ( Object __EventInfo__ )
{
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 122;
        G_TEXE.AutoUpdateDisplayOff ( ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

/// <summary>
/// The debug flag follows the DEBUG level: push passes 1 and release passes 0. At startup,
/// FunctionMain applies the 1 case itself when DEBUG is already high.
/// </summary>
object DEBUG_OnPush_6 ( Object __EventInfo__ )
{
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 127;
        G_TEXE.Debug ( (ushort)( 1 ) ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

/// <summary>
/// A release always passes 0. Even if the manager's debug mode had been switched on elsewhere,
/// dropping DEBUG turns it off.
/// </summary>
object DEBUG_OnRelease_7 ( Object __EventInfo__ )
{
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 132;
        G_TEXE.Debug ( (ushort)( 0 ) ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

/// <summary>
/// Each keypad handler reacts only to a rising edge and sends one fixed code to VirtualKeyPress.
/// None of them registers a release handler, so a press and hold still sends a single code.
/// </summary>
object VKP_1_OnPush_8 ( Object __EventInfo__ )
{
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 136;
        G_TEXE.VirtualKeyPress ( (ushort)( 1 ) ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

object VKP_2_OnPush_9 ( Object __EventInfo__ )
{
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 137;
        G_TEXE.VirtualKeyPress ( (ushort)( 2 ) ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

object VKP_3_OnPush_10 ( Object __EventInfo__ )
{
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 138;
        G_TEXE.VirtualKeyPress ( (ushort)( 3 ) ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

object VKP_4_OnPush_11 ( Object __EventInfo__ )
{
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 139;
        G_TEXE.VirtualKeyPress ( (ushort)( 4 ) ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

object VKP_5_OnPush_12 ( Object __EventInfo__ )
{
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 140;
        G_TEXE.VirtualKeyPress ( (ushort)( 5 ) ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

object VKP_6_OnPush_13 ( Object __EventInfo__ )
{
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 141;
        G_TEXE.VirtualKeyPress ( (ushort)( 6 ) ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

object VKP_7_OnPush_14 ( Object __EventInfo__ )
{
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 142;
        G_TEXE.VirtualKeyPress ( (ushort)( 7 ) ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

object VKP_8_OnPush_15 ( Object __EventInfo__ )
{
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 143;
        G_TEXE.VirtualKeyPress ( (ushort)( 8 ) ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

object VKP_9_OnPush_16 ( Object __EventInfo__ )
{
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 144;
        G_TEXE.VirtualKeyPress ( (ushort)( 9 ) ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

/// <summary>
/// Digit 0 does not send 0. It sends 10, following 1 to 9, which send their own values. An input
/// value of 0 therefore never reaches VirtualKeyPress from these handlers.
/// </summary>
object VKP_0_OnPush_17 ( Object __EventInfo__ )
{
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 145;
        G_TEXE.VirtualKeyPress ( (ushort)( 10 ) ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

/// <summary>
/// The named keys use codes 11 to 23. These codes do not follow the input index order; for example
/// YES sends 13 while NO sends 15 and MENU sends 12. Any change must keep each input paired with
/// its own code.
/// </summary>
object VKP_YES_OnPush_18 ( Object __EventInfo__ )
{
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 146;
        G_TEXE.VirtualKeyPress ( (ushort)( 13 ) ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

object VKP_NO_OnPush_19 ( Object __EventInfo__ )
{
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 147;
        G_TEXE.VirtualKeyPress ( (ushort)( 15 ) ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

object VKP_UP_OnPush_20 ( Object __EventInfo__ )
{
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 148;
        G_TEXE.VirtualKeyPress ( (ushort)( 22 ) ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

object VKP_DOWN_OnPush_21 ( Object __EventInfo__ )
{
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 149;
        G_TEXE.VirtualKeyPress ( (ushort)( 23 ) ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

/// <summary>
/// MENU takes code 12, between OMIT at 11 and YES at 13.
/// </summary>
object VKP_MENU_OnPush_22 ( Object __EventInfo__ )
{
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 150;
        G_TEXE.VirtualKeyPress ( (ushort)( 12 ) ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

object VKP_RESET_OnPush_23 ( Object __EventInfo__ )
{
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 151;
        G_TEXE.VirtualKeyPress ( (ushort)( 21 ) ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

object VKP_AREA_OnPush_24 ( Object __EventInfo__ )
{
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 152;
        G_TEXE.VirtualKeyPress ( (ushort)( 16 ) ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

object VKP_OMIT_OnPush_25 ( Object __EventInfo__ )
{
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 153;
        G_TEXE.VirtualKeyPress ( (ushort)( 11 ) ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

object VKP_PART_OnPush_26 ( Object __EventInfo__ )
{
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 154;
        G_TEXE.VirtualKeyPress ( (ushort)( 14 ) ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

object VKP_CHIME_OnPush_27 ( Object __EventInfo__ )
{
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 155;
        G_TEXE.VirtualKeyPress ( (ushort)( 20 ) ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

object VKP_PA_OnPush_28 ( Object __EventInfo__ )
{
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 156;
        G_TEXE.VirtualKeyPress ( (ushort)( 18 ) ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

object VKP_MEDICAL_OnPush_29 ( Object __EventInfo__ )
{
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 157;
        G_TEXE.VirtualKeyPress ( (ushort)( 19 ) ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

/// <summary>
/// FIRE is the last input registered and sends code 17. The codes from 16 to 23 are spread across
/// AREA, FIRE, PA, MEDICAL, CHIME, RESET, UP and DOWN.
/// </summary>
object VKP_FIRE_OnPush_30 ( Object __EventInfo__ )
{
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 158;
        G_TEXE.VirtualKeyPress ( (ushort)( 17 ) ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

/// <summary>
/// This is the target of the manager's ClientStatusChanged delegate, so it runs on a thread the
/// library calls from rather than an input event thread. That is why it starts with the delegate
/// thread start code. It has no catch block, so an exception here goes back to the library's caller
/// after the finally block runs.
/// </summary>
public void ONCLIENTSTATUSCHANGED ( ushort STATUS )
{
    try
    {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        
        
        __context__.SourceCodeLine = 162;
        // The analog output mirrors the raw status value unchanged, so the control program sees
        // every state the manager reports.
        CONNECTIONSTATUS__POUND__  .Value = (ushort) ( STATUS ) ; 
        __context__.SourceCodeLine = 163;
        // Only a status of exactly 2 leaves LOGGEDIN as it is. Any other value clears it. For
        // example, status 1 drives LOGGEDIN low, while status 2 keeps whatever ONCLIENTMESSAGE
        // last wrote. This path can only clear the flag, never set it.
        if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( STATUS != 2 ) ))  ) 
            { 
            __context__.SourceCodeLine = 164;
            LOGGEDIN  .Value = (ushort) ( 0 ) ; 
            } 
        
        
    }
    finally { ObjectFinallyHandler(); }
    
}
/// <summary>
/// This is the target of the ClientMessage delegate, with the same threading and exception
/// behaviour as ONCLIENTSTATUSCHANGED. It is the only place that can drive LOGGEDIN high.
/// </summary>
public void ONCLIENTMESSAGE ( SimplSharpString MSG , ushort STATUS )
{
    try
    {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        
        
        __context__.SourceCodeLine = 169;
        // The diagnostics output is overwritten on each call, so only the latest message is
        // visible.
        DIAGNOSTICS__DOLLAR__ . UpdateValue ( MSG  . ToString ( )  ) ; 
        __context__.SourceCodeLine = 170;
        // STATUS is written to LOGGEDIN as is, so the login flag follows the status sent with each
        // message. A later status change other than 2 clears it again.
        LOGGEDIN  .Value = (ushort) ( STATUS ) ; 
        
        
    }
    finally { ObjectFinallyHandler(); }
    
}
/// <summary>
/// This is the target of the LCDDisplayUpdated delegate. It carries the results of
/// RequestLCDDisplay and of automatic updates while AUTOUPDATELCDDISPLAY is high.
/// </summary>
public void ONLCDDISPLAYUPDATED ( SimplSharpString LINE1 , SimplSharpString LINE2 )
{
    try
    {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        
        
        __context__.SourceCodeLine = 176;
        LCDLINE1__DOLLAR__ . UpdateValue ( LINE1  . ToString ( )  ) ; 
        __context__.SourceCodeLine = 177;
        LCDLINE2__DOLLAR__ . UpdateValue ( LINE2  . ToString ( )  ) ; 
        
        
    }
    finally { ObjectFinallyHandler(); }
    
}

/// <summary>
/// Runs once at program start, after G_TEXE exists. The order matters: first the callbacks, then
/// Initialise, then any level-triggered actions.
/// </summary>
public override object FunctionMain ( object __obj__ )
{
    try
    {
        SplusExecutionContext __context__ = SplusFunctionMainStartCode();
        
        
        __context__.SourceCodeLine = 188;
        // The delegates are assigned before Initialise and Connect, so any callback raised during
        // those calls already has a handler to reach the outputs.
        G_TEXE.ClientStatusChanged = ONCLIENTSTATUSCHANGED; 
        __context__.SourceCodeLine = 189;
        G_TEXE.ClientMessage = ONCLIENTMESSAGE; 
        __context__.SourceCodeLine = 190;
        G_TEXE.LCDDisplayUpdated = ONLCDDISPLAYUPDATED; 
        __context__.SourceCodeLine = 192;
        // The manager is initialised from all four parameters, and its result drives
        // LICENCEKEYVERIFIED. This is the only place that output is written. A failed
        // initialisation leaves it low for the rest of the program.
        LICENCEKEYVERIFIED  .Value = (ushort) ( G_TEXE.Initialise( IPADDRESS .ToSimplSharpString() , (ushort)( IPPORT.Value ) , UDLPASSWORD .ToSimplSharpString() , OFFLINEKEY .ToSimplSharpString() ) ) ; 
        __context__.SourceCodeLine = 194;
        // The push handler runs only on a change of level. An input that is already high when the
        // program starts would never fire it, so that case is handled here by connecting directly.
        if ( Functions.TestForTrue  ( ( CONNECT  .Value)  ) ) 
            {
            __context__.SourceCodeLine = 195;
            G_TEXE.Connect ( ) ; 
            }
        
        __context__.SourceCodeLine = 198;
        // This does the same for DEBUG, so a DEBUG input held high from power-up still switches
        // debugging on.
        if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( DEBUG  .Value == 1 ) ))  ) 
            {
            __context__.SourceCodeLine = 199;
            G_TEXE.Debug ( (ushort)( 1 ) ) ; 
            }
        
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(); }
    // Returns the argument unchanged. Exceptions raised during setup are routed through
    // ObjectCatchHandler, as in the event handlers.
    return __obj__;
}

/// <summary>
/// Builds every signal object, registers each in the base class lists under its index, and attaches
/// the event handlers. Handlers are attached only after all signals exist, because each
/// registration dereferences its field.
/// </summary>
public override void LogosSplusInitialize()
{
    // Registers socket information with the runtime and exposes its host name resolver through
    // InitialParametersClass.
    SocketInfo __socketinfo__ = new SocketInfo( 1, this );
    InitialParametersClass.ResolveHostName = __socketinfo__.ResolveHostName;
    
    _SplusNVRAM = new SplusNVRAM( this );
    
    // Every signal follows the same two steps: construct it with its index, then add it to the
    // matching list under that same index. A new signal needs both steps and an index that is not
    // already in use in that list.
    CONNECT = new DigitalInput( CONNECT__DigitalInput__, this );
    m_DigitalInputList.Add( CONNECT__DigitalInput__, CONNECT );
    
    DEBUG = new DigitalInput( DEBUG__DigitalInput__, this );
    m_DigitalInputList.Add( DEBUG__DigitalInput__, DEBUG );
    
    REQUESTZONESTATE = new DigitalInput( REQUESTZONESTATE__DigitalInput__, this );
    m_DigitalInputList.Add( REQUESTZONESTATE__DigitalInput__, REQUESTZONESTATE );
    
    REQUESTLCDDISPLAY = new DigitalInput( REQUESTLCDDISPLAY__DigitalInput__, this );
    m_DigitalInputList.Add( REQUESTLCDDISPLAY__DigitalInput__, REQUESTLCDDISPLAY );
    
    AUTOUPDATELCDDISPLAY = new DigitalInput( AUTOUPDATELCDDISPLAY__DigitalInput__, this );
    m_DigitalInputList.Add( AUTOUPDATELCDDISPLAY__DigitalInput__, AUTOUPDATELCDDISPLAY );
    
    VKP_1 = new DigitalInput( VKP_1__DigitalInput__, this );
    m_DigitalInputList.Add( VKP_1__DigitalInput__, VKP_1 );
    
    VKP_2 = new DigitalInput( VKP_2__DigitalInput__, this );
    m_DigitalInputList.Add( VKP_2__DigitalInput__, VKP_2 );
    
    VKP_3 = new DigitalInput( VKP_3__DigitalInput__, this );
    m_DigitalInputList.Add( VKP_3__DigitalInput__, VKP_3 );
    
    VKP_4 = new DigitalInput( VKP_4__DigitalInput__, this );
    m_DigitalInputList.Add( VKP_4__DigitalInput__, VKP_4 );
    
    VKP_5 = new DigitalInput( VKP_5__DigitalInput__, this );
    m_DigitalInputList.Add( VKP_5__DigitalInput__, VKP_5 );
    
    VKP_6 = new DigitalInput( VKP_6__DigitalInput__, this );
    m_DigitalInputList.Add( VKP_6__DigitalInput__, VKP_6 );
    
    VKP_7 = new DigitalInput( VKP_7__DigitalInput__, this );
    m_DigitalInputList.Add( VKP_7__DigitalInput__, VKP_7 );
    
    VKP_8 = new DigitalInput( VKP_8__DigitalInput__, this );
    m_DigitalInputList.Add( VKP_8__DigitalInput__, VKP_8 );
    
    VKP_9 = new DigitalInput( VKP_9__DigitalInput__, this );
    m_DigitalInputList.Add( VKP_9__DigitalInput__, VKP_9 );
    
    VKP_0 = new DigitalInput( VKP_0__DigitalInput__, this );
    m_DigitalInputList.Add( VKP_0__DigitalInput__, VKP_0 );
    
    VKP_YES = new DigitalInput( VKP_YES__DigitalInput__, this );
    m_DigitalInputList.Add( VKP_YES__DigitalInput__, VKP_YES );
    
    VKP_NO = new DigitalInput( VKP_NO__DigitalInput__, this );
    m_DigitalInputList.Add( VKP_NO__DigitalInput__, VKP_NO );
    
    VKP_UP = new DigitalInput( VKP_UP__DigitalInput__, this );
    m_DigitalInputList.Add( VKP_UP__DigitalInput__, VKP_UP );
    
    VKP_DOWN = new DigitalInput( VKP_DOWN__DigitalInput__, this );
    m_DigitalInputList.Add( VKP_DOWN__DigitalInput__, VKP_DOWN );
    
    VKP_MENU = new DigitalInput( VKP_MENU__DigitalInput__, this );
    m_DigitalInputList.Add( VKP_MENU__DigitalInput__, VKP_MENU );
    
    VKP_RESET = new DigitalInput( VKP_RESET__DigitalInput__, this );
    m_DigitalInputList.Add( VKP_RESET__DigitalInput__, VKP_RESET );
    
    VKP_AREA = new DigitalInput( VKP_AREA__DigitalInput__, this );
    m_DigitalInputList.Add( VKP_AREA__DigitalInput__, VKP_AREA );
    
    VKP_OMIT = new DigitalInput( VKP_OMIT__DigitalInput__, this );
    m_DigitalInputList.Add( VKP_OMIT__DigitalInput__, VKP_OMIT );
    
    VKP_PART = new DigitalInput( VKP_PART__DigitalInput__, this );
    m_DigitalInputList.Add( VKP_PART__DigitalInput__, VKP_PART );
    
    VKP_CHIME = new DigitalInput( VKP_CHIME__DigitalInput__, this );
    m_DigitalInputList.Add( VKP_CHIME__DigitalInput__, VKP_CHIME );
    
    VKP_PA = new DigitalInput( VKP_PA__DigitalInput__, this );
    m_DigitalInputList.Add( VKP_PA__DigitalInput__, VKP_PA );
    
    VKP_MEDICAL = new DigitalInput( VKP_MEDICAL__DigitalInput__, this );
    m_DigitalInputList.Add( VKP_MEDICAL__DigitalInput__, VKP_MEDICAL );
    
    VKP_FIRE = new DigitalInput( VKP_FIRE__DigitalInput__, this );
    m_DigitalInputList.Add( VKP_FIRE__DigitalInput__, VKP_FIRE );
    
    LICENCEKEYVERIFIED = new DigitalOutput( LICENCEKEYVERIFIED__DigitalOutput__, this );
    m_DigitalOutputList.Add( LICENCEKEYVERIFIED__DigitalOutput__, LICENCEKEYVERIFIED );
    
    LOGGEDIN = new DigitalOutput( LOGGEDIN__DigitalOutput__, this );
    m_DigitalOutputList.Add( LOGGEDIN__DigitalOutput__, LOGGEDIN );
    
    CONNECTIONSTATUS__POUND__ = new AnalogOutput( CONNECTIONSTATUS__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( CONNECTIONSTATUS__POUND____AnalogSerialOutput__, CONNECTIONSTATUS__POUND__ );
    
    DIAGNOSTICS__DOLLAR__ = new StringOutput( DIAGNOSTICS__DOLLAR____AnalogSerialOutput__, this );
    m_StringOutputList.Add( DIAGNOSTICS__DOLLAR____AnalogSerialOutput__, DIAGNOSTICS__DOLLAR__ );
    
    LCDLINE1__DOLLAR__ = new StringOutput( LCDLINE1__DOLLAR____AnalogSerialOutput__, this );
    m_StringOutputList.Add( LCDLINE1__DOLLAR____AnalogSerialOutput__, LCDLINE1__DOLLAR__ );
    
    LCDLINE2__DOLLAR__ = new StringOutput( LCDLINE2__DOLLAR____AnalogSerialOutput__, this );
    m_StringOutputList.Add( LCDLINE2__DOLLAR____AnalogSerialOutput__, LCDLINE2__DOLLAR__ );
    
    // The port is registered before the address, unlike the order of the constants. The lists are
    // keyed by index, so the order of registration does not change which parameter is which.
    IPPORT = new UShortParameter( IPPORT__Parameter__, this );
    m_ParameterList.Add( IPPORT__Parameter__, IPPORT );
    
    IPADDRESS = new StringParameter( IPADDRESS__Parameter__, this );
    m_ParameterList.Add( IPADDRESS__Parameter__, IPADDRESS );
    
    UDLPASSWORD = new StringParameter( UDLPASSWORD__Parameter__, this );
    m_ParameterList.Add( UDLPASSWORD__Parameter__, UDLPASSWORD );
    
    OFFLINEKEY = new StringParameter( OFFLINEKEY__Parameter__, this );
    m_ParameterList.Add( OFFLINEKEY__Parameter__, OFFLINEKEY );
    
    
    // Only CONNECT, AUTOUPDATELCDDISPLAY and DEBUG get release handlers, because their effect
    // follows the level of the input. Every other input acts on the rising edge alone.
    CONNECT.OnDigitalPush.Add( new InputChangeHandlerWrapper( CONNECT_OnPush_0, false ) );
    CONNECT.OnDigitalRelease.Add( new InputChangeHandlerWrapper( CONNECT_OnRelease_1, false ) );
    REQUESTZONESTATE.OnDigitalPush.Add( new InputChangeHandlerWrapper( REQUESTZONESTATE_OnPush_2, false ) );
    REQUESTLCDDISPLAY.OnDigitalPush.Add( new InputChangeHandlerWrapper( REQUESTLCDDISPLAY_OnPush_3, false ) );
    AUTOUPDATELCDDISPLAY.OnDigitalPush.Add( new InputChangeHandlerWrapper( AUTOUPDATELCDDISPLAY_OnPush_4, false ) );
    AUTOUPDATELCDDISPLAY.OnDigitalRelease.Add( new InputChangeHandlerWrapper( AUTOUPDATELCDDISPLAY_OnRelease_5, false ) );
    DEBUG.OnDigitalPush.Add( new InputChangeHandlerWrapper( DEBUG_OnPush_6, false ) );
    DEBUG.OnDigitalRelease.Add( new InputChangeHandlerWrapper( DEBUG_OnRelease_7, false ) );
    VKP_1.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_1_OnPush_8, false ) );
    VKP_2.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_2_OnPush_9, false ) );
    VKP_3.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_3_OnPush_10, false ) );
    VKP_4.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_4_OnPush_11, false ) );
    VKP_5.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_5_OnPush_12, false ) );
    VKP_6.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_6_OnPush_13, false ) );
    VKP_7.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_7_OnPush_14, false ) );
    VKP_8.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_8_OnPush_15, false ) );
    VKP_9.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_9_OnPush_16, false ) );
    VKP_0.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_0_OnPush_17, false ) );
    VKP_YES.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_YES_OnPush_18, false ) );
    VKP_NO.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_NO_OnPush_19, false ) );
    VKP_UP.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_UP_OnPush_20, false ) );
    VKP_DOWN.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_DOWN_OnPush_21, false ) );
    VKP_MENU.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_MENU_OnPush_22, false ) );
    VKP_RESET.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_RESET_OnPush_23, false ) );
    VKP_AREA.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_AREA_OnPush_24, false ) );
    VKP_OMIT.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_OMIT_OnPush_25, false ) );
    VKP_PART.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_PART_OnPush_26, false ) );
    VKP_CHIME.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_CHIME_OnPush_27, false ) );
    VKP_PA.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_PA_OnPush_28, false ) );
    VKP_MEDICAL.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_MEDICAL_OnPush_29, false ) );
    VKP_FIRE.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_FIRE_OnPush_30, false ) );
    // The NVRAM structure declares no fields, so the attribute list it populates has no stored
    // values of this module's own. It is still assigned to NVRAM so the base class has a structure
    // to work with.
    _SplusNVRAM.PopulateCustomAttributeList( true );
    
    NVRAM = _SplusNVRAM;
    
}

/// <summary>
/// Creates the one manager instance. This has to happen before FunctionMain, which uses G_TEXE
/// straight away to assign delegates and call Initialise.
/// </summary>
public override void LogosSimplSharpInitialize()
{
    G_TEXE = new TexecomConnectManager();
    
}

/// <summary>
/// All state is set up by the initialise methods and FunctionMain rather than here. The constructor
/// only passes the instance name, reference ID and string encoding to the base class.
/// </summary>
public UserModuleClass_TEXECOM_CONNECT_MANAGER__ZENVATIX__V2_0 ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}





/// <summary>
/// Returns an int rather than a bool: 1 for null and 0 otherwise. This matches the integer truth
/// values used in Functions.TestForTrue elsewhere in this class.
/// </summary>
public int IsNull( object obj )
{
    return (obj == null) ? 1 : 0;
}


/// <summary>
/// An empty structure used for the module's NVRAM. It is created and populated in
/// LogosSplusInitialize.
/// </summary>
[SplusStructAttribute(-1, true, false)]
public class SplusNVRAM : SplusStructureBase
{

    public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ) {}
    
    
};

/// <summary>
/// Null until LogosSplusInitialize assigns it. It then also backs the inherited NVRAM property.
/// </summary>
SplusNVRAM _SplusNVRAM = null;

/// <summary>
/// Wraps the event methods so that their bool results come back as 1 or 0, the integer form used
/// for truth values in this class.
/// </summary>
public class __CEvent__ : CEvent
{
    public __CEvent__() {}
    public void Close() { base.Close(); }
    public int Reset() { return base.Reset() ? 1 : 0; }
    public int Set() { return base.Set() ? 1 : 0; }
    public int Wait( int timeOutInMs ) { return base.Wait( timeOutInMs ) ? 1 : 0; }
}
/// <summary>
/// Wraps the mutex in the same way: WaitForMutex reports success as 1 and failure as 0 instead of a
/// bool.
/// </summary>
public class __CMutex__ : CMutex
{
    public __CMutex__() {}
    public void Close() { base.Close(); }
    public void ReleaseMutex() { base.ReleaseMutex(); }
    public int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; }
}


}
}
