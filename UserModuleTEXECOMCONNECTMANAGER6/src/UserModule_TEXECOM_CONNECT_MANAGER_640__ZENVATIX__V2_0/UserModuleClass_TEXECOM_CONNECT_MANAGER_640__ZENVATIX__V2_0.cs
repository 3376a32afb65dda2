/*
 * Connects a SIMPL+ logic symbol to one TexecomConnectManager object held in G_TEXE. Input signals
 * travel one way: each rising or falling edge on a digital input runs a handler that makes a
 * single call on G_TEXE, such as connect, disconnect, a request, a debug level or a virtual key
 * code. Results travel back the other way through three delegates. G_TEXE calls them, and they
 * write the connection status, diagnostics text, login flag and two LCD lines to the module's
 * outputs. The methods have to run in a set order. LogosSplusInitialize builds and registers every
 * signal and attaches the handlers, LogosSimplSharpInitialize constructs G_TEXE, and FunctionMain
 * can only run after both, because it dereferences G_TEXE to hook up the delegates, call
 * Initialise and apply the startup debug level.
 */
using System;
using Crestron.SimplSharp;
using Crestron.SimplSharp.CrestronIO;
using Crestron.Logos.SplusLibrary;
using Crestron.Logos.SplusObjects;

namespace UserModule_TEXECOM_CONNECT_MANAGER_640__ZENVATIX__V2_0
{
    public class UserModuleClass_TEXECOM_CONNECT_MANAGER_640__ZENVATIX__V2_0 : SplusObject
    {
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        
        
        /// <summary>
        /// Control inputs. CONNECT and AUTOUPDATELCDDISPLAY act on both edges, and so does DEBUG.
        /// REQUESTZONESTATE and REQUESTLCDDISPLAY act only on push. Each field is filled in
        /// LogosSplusInitialize and stays null until then.
        /// </summary>
        DigitalInput CONNECT;
        DigitalInput DEBUG;
        DigitalInput REQUESTZONESTATE;
        DigitalInput REQUESTLCDDISPLAY;
        DigitalInput AUTOUPDATELCDDISPLAY;
        /// <summary>
        /// Virtual keypad inputs. Each one acts only on its rising edge and sends a single key code
        /// to G_TEXE, so holding an input high sends one press and releasing it sends nothing.
        /// </summary>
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
        /// <summary>
        /// LICENCEKEYVERIFIED is written once, from the return value of Initialise in FunctionMain,
        /// and nothing else in the module changes it. LOGGEDIN is rewritten each time
        /// ONCLIENTMESSAGE runs.
        /// </summary>
        DigitalOutput LICENCEKEYVERIFIED;
        DigitalOutput LOGGEDIN;
        /// <summary>
        /// Holds the last status value that G_TEXE passed to ONCLIENTSTATUSCHANGED. It is copied
        /// through unchanged, so the meaning of each number is set by G_TEXE.
        /// </summary>
        AnalogOutput CONNECTIONSTATUS__POUND__;
        /// <summary>
        /// Serial outputs. DIAGNOSTICS__DOLLAR__ carries the latest client message, and the two LCD
        /// outputs carry the display lines from ONLCDDISPLAYUPDATED. A new value replaces the old
        /// one and is not appended to it.
        /// </summary>
        StringOutput DIAGNOSTICS__DOLLAR__;
        StringOutput LCDLINE1__DOLLAR__;
        StringOutput LCDLINE2__DOLLAR__;
        /// <summary>
        /// Connection parameters. They are read exactly once, in FunctionMain, and handed to
        /// G_TEXE.Initialise. No later code reads them again.
        /// </summary>
        StringParameter IPADDRESS;
        UShortParameter IPPORT;
        StringParameter UDLPASSWORD;
        StringParameter OFFLINEKEY;
        
        /// <summary>
        /// Each constant is the signal's index on the symbol, and the same value is the key used
        /// when the signal is registered. The digital inputs run without gaps from 0 to 27, in the
        /// same order as the fields above. Digital outputs have their own numbering from 0, while
        /// the analog and string outputs share one sequence from 0 to 3. Changing a value moves the
        /// signal to a different position on the symbol.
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
        const uint LICENCEKEYVERIFIED__DigitalOutput__ = 0;
        const uint LOGGEDIN__DigitalOutput__ = 1;
        const uint CONNECTIONSTATUS__POUND____AnalogSerialOutput__ = 0;
        const uint DIAGNOSTICS__DOLLAR____AnalogSerialOutput__ = 1;
        const uint LCDLINE1__DOLLAR____AnalogSerialOutput__ = 2;
        const uint LCDLINE2__DOLLAR____AnalogSerialOutput__ = 3;
        /// <summary>
        /// Parameter indices start at 10 and run to 13 without gaps. IPPORT keeps index 11 even
        /// though it is registered before IPADDRESS, because registration is by key and not by the
        /// order of the calls.
        /// </summary>
        const uint IPADDRESS__Parameter__ = 10;
        const uint IPPORT__Parameter__ = 11;
        const uint UDLPASSWORD__Parameter__ = 12;
        const uint OFFLINEKEY__Parameter__ = 13;
        
        /// <summary>
        /// A persistent-storage structure with no members. LogosSplusInitialize creates it and
        /// assigns it to NVRAM so the base class has an object to work with, but no values are kept
        /// in it.
        /// </summary>
        [SplusStructAttribute(-1, true, false)]
        public class SplusNVRAM : SplusStructureBase
        {
        
            public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ) {}
            
            
            
        }
        
        SplusNVRAM _SplusNVRAM = null;
        
        /// <summary>
        /// Wraps CEvent so that every bool result comes back as an int, 1 for true and 0 for false,
        /// which suits callers that work with integers. Close only forwards to the base class.
        /// </summary>
        public class __CEvent__ : CEvent
        {
            public __CEvent__() {}
            public void Close() { base.Close(); }
            public int Reset() { return base.Reset() ? 1 : 0; } 
            public int Set() { return base.Set() ? 1 : 0; }
            /// <summary>
            /// Wait passes the timeout in milliseconds straight to CEvent.Wait and returns 1 only
            /// if that call returns true.
            /// </summary>
            public int Wait( int timeOutInMs ){ return base.Wait( timeOutInMs ) ? 1 : 0; } 
        }
        
       
        /// <summary>
        /// Wraps CMutex the same way CEvent is wrapped above. WaitForMutex returns 1 or 0 instead
        /// of a bool, and Close and ReleaseMutex only forward to the base class.
        /// </summary>
        public class __CMutex__ : CMutex
        {
            public __CMutex__() {}
            public void Close() { base.Close(); }
            public void ReleaseMutex() { base.ReleaseMutex(); }
            public int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; }
        }
        
       
        
        /// <summary>
        /// A rising edge on CONNECT calls G_TEXE.Connect. Every input handler in this class follows
        /// the same pattern: cast the event info to SignalEventArgs, open an execution context,
        /// make the call, pass any exception to ObjectCatchHandler so it does not escape the
        /// handler, and always run ObjectFinallyHandler with the same args.
        /// </summary>
        private object CONNECT_OnPush_0( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 116;
                G_TEXE . Connect ( ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
        /// <summary>
        /// A falling edge on CONNECT calls Disconnect. As a result, the level of CONNECT decides
        /// whether the link is wanted, and any drop of the input ends it.
        /// </summary>
        private object CONNECT_OnRelease_1( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 117;
                G_TEXE . Disconnect ( ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
        /// <summary>
        /// Only the rising edge of REQUESTZONESTATE does anything. Pulsing the input again sends
        /// another request, and releasing it does nothing.
        /// </summary>
        private object REQUESTZONESTATE_OnPush_2( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 118;
                G_TEXE . RequestZoneState ( ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
        /// <summary>
        /// Asks G_TEXE for the LCD display once, on the rising edge. If G_TEXE delivers the lines,
        /// they arrive through ONLCDDISPLAYUPDATED rather than as a return value.
        /// </summary>
        private object REQUESTLCDDISPLAY_OnPush_3( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 119;
                G_TEXE . RequestLCDDisplay ( ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
        /// <summary>
        /// While AUTOUPDATELCDDISPLAY is high, automatic display updates are switched on. The
        /// release handler below switches them off again, so the input level controls the mode.
        /// </summary>
        private object AUTOUPDATELCDDISPLAY_OnPush_4( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 121;
                G_TEXE . AutoUpdateDisplayOn ( ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
        /// <summary>
        /// Falling edge of AUTOUPDATELCDDISPLAY, the partner of the push handler above. It calls
        /// AutoUpdateDisplayOff.
        /// </summary>
        private object AUTOUPDATELCDDISPLAY_OnRelease_5( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 122;
                G_TEXE . AutoUpdateDisplayOff ( ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
        /// <summary>
        /// For the digit keys 1 to 9, the key code sent is the digit itself. For example, VKP_5
        /// sends 5.
        /// </summary>
        private object VKP_1_OnPush_6( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 125;
                G_TEXE . VirtualKeyPress ( (ushort)( 1 ) ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
        private object VKP_2_OnPush_7( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 126;
                G_TEXE . VirtualKeyPress ( (ushort)( 2 ) ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
        private object VKP_3_OnPush_8( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 127;
                G_TEXE . VirtualKeyPress ( (ushort)( 3 ) ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
        private object VKP_4_OnPush_9( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 128;
                G_TEXE . VirtualKeyPress ( (ushort)( 4 ) ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
        private object VKP_5_OnPush_10( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 129;
                G_TEXE . VirtualKeyPress ( (ushort)( 5 ) ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
        private object VKP_6_OnPush_11( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 130;
                G_TEXE . VirtualKeyPress ( (ushort)( 6 ) ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
        private object VKP_7_OnPush_12( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 131;
                G_TEXE . VirtualKeyPress ( (ushort)( 7 ) ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
        private object VKP_8_OnPush_13( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 132;
                G_TEXE . VirtualKeyPress ( (ushort)( 8 ) ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
        private object VKP_9_OnPush_14( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 133;
                G_TEXE . VirtualKeyPress ( (ushort)( 9 ) ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
        /// <summary>
        /// VKP_0 sends code 10 rather than 0. Across all the keypad handlers, the codes 1 to 23 are
        /// each used exactly once, so 0 is never sent.
        /// </summary>
        private object VKP_0_OnPush_15( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 134;
                G_TEXE . VirtualKeyPress ( (ushort)( 10 ) ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
        /// <summary>
        /// VKP_YES sends 13 and VKP_NO sends 15, so the control keys do not follow the order in
        /// which the inputs are declared.
        /// </summary>
        private object VKP_YES_OnPush_16( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 135;
                G_TEXE . VirtualKeyPress ( (ushort)( 13 ) ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
        private object VKP_NO_OnPush_17( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 136;
                G_TEXE . VirtualKeyPress ( (ushort)( 15 ) ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
        /// <summary>
        /// UP sends 22 and DOWN sends 23, the two highest codes in the set.
        /// </summary>
        private object VKP_UP_OnPush_18( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 137;
                G_TEXE . VirtualKeyPress ( (ushort)( 22 ) ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
        private object VKP_DOWN_OnPush_19( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 138;
                G_TEXE . VirtualKeyPress ( (ushort)( 23 ) ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
        /// <summary>
        /// MENU sends 12, which falls between OMIT at 11 and YES at 13.
        /// </summary>
        private object VKP_MENU_OnPush_20( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 139;
                G_TEXE . VirtualKeyPress ( (ushort)( 12 ) ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
        /// <summary>
        /// RESET sends 21.
        /// </summary>
        private object VKP_RESET_OnPush_21( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 140;
                G_TEXE . VirtualKeyPress ( (ushort)( 21 ) ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
        /// <summary>
        /// AREA sends 16, OMIT 11 and PART 14. Adding a new key means picking a code that the
        /// handlers do not already use.
        /// </summary>
        private object VKP_AREA_OnPush_22( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 141;
                G_TEXE . VirtualKeyPress ( (ushort)( 16 ) ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
        private object VKP_OMIT_OnPush_23( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 142;
                G_TEXE . VirtualKeyPress ( (ushort)( 11 ) ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
        private object VKP_PART_OnPush_24( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 143;
                G_TEXE . VirtualKeyPress ( (ushort)( 14 ) ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
        /// <summary>
        /// CHIME sends 20.
        /// </summary>
        private object VKP_CHIME_OnPush_25( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 144;
                G_TEXE . VirtualKeyPress ( (ushort)( 20 ) ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
        /// <summary>
        /// PA, MEDICAL and FIRE send 18, 19 and 17. Each is a single push event like the other
        /// keys, with no hold or confirm step in this module.
        /// </summary>
        private object VKP_PA_OnPush_26( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 145;
                G_TEXE . VirtualKeyPress ( (ushort)( 18 ) ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
        private object VKP_MEDICAL_OnPush_27( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 146;
                G_TEXE . VirtualKeyPress ( (ushort)( 19 ) ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
        private object VKP_FIRE_OnPush_28( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 147;
                G_TEXE . VirtualKeyPress ( (ushort)( 17 ) ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
        /// <summary>
        /// Rising edge of DEBUG: calls Debug(1), and the release handler below calls Debug(0).
        /// FunctionMain also applies Debug(1) when DEBUG is already high at startup, since no push
        /// event arrives for a level that was set before the handlers were able to respond.
        /// </summary>
        private object DEBUG_OnPush_29( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 152;
                G_TEXE . Debug ( (ushort)( 1 ) ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
        private object DEBUG_OnRelease_30( object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(args);
                
                __context__.SourceCodeLine = 157;
                G_TEXE . Debug ( (ushort)( 0 ) ) ; 
                
                }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
        }
        
    
    
    /// <summary>
    /// Assigned to G_TEXE.ClientStatusChanged in FunctionMain and run whenever G_TEXE invokes that
    /// delegate. It opens a delegate-thread context. There is no catch, so an exception here goes
    /// back to G_TEXE after ObjectFinallyHandler has run.
    /// </summary>
    public void ONCLIENTSTATUSCHANGED ( ushort STATUS ) 
    { 
    try
    {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        
        __context__.SourceCodeLine = 163;
        // STATUS is already a ushort, so the cast changes nothing. The full range of 0 to 65535
        // reaches the analog output as it is.
        CONNECTIONSTATUS__POUND__  .Value = (ushort) ( STATUS ) ; 
        
        
    }
    finally { ObjectFinallyHandler(); }
    }
    
/// <summary>
/// Assigned to G_TEXE.ClientMessage. It writes the message text first and then the status to
/// LOGGEDIN, so both outputs change on every call, even when the message repeats the previous one.
/// </summary>
public void ONCLIENTMESSAGE ( SimplSharpString MSG , ushort STATUS ) 
    { 
    try
    {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        
        __context__.SourceCodeLine = 168;
        // The SimplSharpString is turned into a plain string so UpdateValue can set the serial
        // output to it.
        DIAGNOSTICS__DOLLAR__  .UpdateValue ( MSG  .ToString() ) ; 
        __context__.SourceCodeLine = 169;
        // The same STATUS value that comes with the message drives the login output. The message
        // and the login flag therefore always change together.
        LOGGEDIN  .Value = (ushort) ( STATUS ) ; 
        
        
    }
    finally { ObjectFinallyHandler(); }
    }
    
public void ONLCDDISPLAYUPDATED ( SimplSharpString LINE1 , SimplSharpString LINE2 ) 
    { 
    try
    {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        
        __context__.SourceCodeLine = 175;
        LCDLINE1__DOLLAR__  .UpdateValue ( LINE1  .ToString() ) ; 
        __context__.SourceCodeLine = 176;
        LCDLINE2__DOLLAR__  .UpdateValue ( LINE2  .ToString() ) ; 
        
        
    }
    finally { ObjectFinallyHandler(); }
    }
    
/// <summary>
/// The single manager this module works through. It is null until LogosSimplSharpInitialize runs,
/// and FunctionMain and every input handler dereference it.
/// </summary>
Zenvatix.SimplSharp.TexecomConnect.TexecomConnectManager G_TEXE;

/// <summary>
/// Startup body. It runs after both initialize methods, so G_TEXE already exists. It hooks up the
/// callbacks, initializes G_TEXE from the parameters, and then brings the debug state into line
/// with the DEBUG input.
/// </summary>
public override object FunctionMain (  object __obj__ ) 
    { 
    try
    {
        SplusExecutionContext __context__ = SplusFunctionMainStartCode();
        
        __context__.SourceCodeLine = 187;
        // The three delegates are assigned before Initialise is called, so any callback that
        // G_TEXE fires during or after initialization reaches an output handler.
        G_TEXE . ClientStatusChanged  = (Zenvatix.SimplSharp.TexecomConnect.TexecomConnectManager.ClientStatusChangedDelegate) ONCLIENTSTATUSCHANGED; 
        __context__.SourceCodeLine = 188;
        G_TEXE . ClientMessage  = (Zenvatix.SimplSharp.TexecomConnect.TexecomConnectManager.ClientMessageDelegate) ONCLIENTMESSAGE; 
        __context__.SourceCodeLine = 189;
        G_TEXE . LCDDisplayUpdated  = (Zenvatix.SimplSharp.TexecomConnect.TexecomConnectManager.LCDDisplayDelegate) ONLCDDISPLAYUPDATED; 
        __context__.SourceCodeLine = 191;
        // Initialise takes the address, port, password and key parameters. Its result, cast to
        // ushort, becomes LICENCEKEYVERIFIED, and the module never writes that output again.
        LICENCEKEYVERIFIED  .Value = (ushort) ( G_TEXE.Initialise( IPADDRESS  .ToSimplSharpString() , (ushort)( IPPORT  .Value ) , UDLPASSWORD  .ToSimplSharpString() , OFFLINEKEY  .ToSimplSharpString()) ) ; 
        __context__.SourceCodeLine = 193;
        // DEBUG is read directly here instead of waiting for an edge. A DEBUG input that is
        // already high at startup would otherwise leave debug off until someone toggles it.
        if ( Functions.TestForTrue  ( ( Functions.BoolToInt (DEBUG  .Value == 1))  ) ) 
            {
            __context__.SourceCodeLine = 194;
            G_TEXE . Debug ( (ushort)( 1 ) ) ; 
            }
        
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(); }
    // Returns the object it was given, which differs from the input handlers, which return this.
    return __obj__;
    }
    
    /// <summary>
    /// Returns 1 when obj is null and 0 otherwise, an int test in place of a bool.
    /// </summary>
    public int IsNull ( object obj )
    {
        return (obj == null) ? 1 : 0;
    }
    

/// <summary>
/// Creates every signal with its index constant and registers it in the matching list under that
/// same index. After that it attaches the edge handlers and sets up NVRAM. Handlers are attached
/// only after every signal field has been assigned, because each Add call dereferences its field.
/// </summary>
public override void LogosSplusInitialize()
{
    _SplusNVRAM = new SplusNVRAM( this );
    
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
    
    // The outputs are registered the same way as the inputs. The analog output and the three
    // string outputs go into separate lists, even though their indices come from one shared
    // sequence from 0 to 3.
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
    
    // Parameters are registered under indices 10 to 13. Since the list is keyed by index,
    // registering IPPORT before IPADDRESS does not change which parameter each key refers to.
    IPPORT = new UShortParameter( IPPORT__Parameter__, this );
    m_ParameterList.Add( IPPORT__Parameter__, IPPORT );
    
    IPADDRESS = new StringParameter( IPADDRESS__Parameter__, this );
    m_ParameterList.Add( IPADDRESS__Parameter__, IPADDRESS );
    
    UDLPASSWORD = new StringParameter( UDLPASSWORD__Parameter__, this );
    m_ParameterList.Add( UDLPASSWORD__Parameter__, UDLPASSWORD );
    
    OFFLINEKEY = new StringParameter( OFFLINEKEY__Parameter__, this );
    m_ParameterList.Add( OFFLINEKEY__Parameter__, OFFLINEKEY );
    
    
    // Only CONNECT, AUTOUPDATELCDDISPLAY and DEBUG get release handlers. For every other input
    // only the push is handled, so releasing it does nothing.
    CONNECT.OnDigitalPush.Add( new InputChangeHandlerWrapper( CONNECT_OnPush_0, false ) );
    CONNECT.OnDigitalRelease.Add( new InputChangeHandlerWrapper( CONNECT_OnRelease_1, false ) );
    REQUESTZONESTATE.OnDigitalPush.Add( new InputChangeHandlerWrapper( REQUESTZONESTATE_OnPush_2, false ) );
    REQUESTLCDDISPLAY.OnDigitalPush.Add( new InputChangeHandlerWrapper( REQUESTLCDDISPLAY_OnPush_3, false ) );
    AUTOUPDATELCDDISPLAY.OnDigitalPush.Add( new InputChangeHandlerWrapper( AUTOUPDATELCDDISPLAY_OnPush_4, false ) );
    AUTOUPDATELCDDISPLAY.OnDigitalRelease.Add( new InputChangeHandlerWrapper( AUTOUPDATELCDDISPLAY_OnRelease_5, false ) );
    VKP_1.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_1_OnPush_6, false ) );
    VKP_2.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_2_OnPush_7, false ) );
    VKP_3.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_3_OnPush_8, false ) );
    VKP_4.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_4_OnPush_9, false ) );
    VKP_5.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_5_OnPush_10, false ) );
    VKP_6.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_6_OnPush_11, false ) );
    VKP_7.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_7_OnPush_12, false ) );
    VKP_8.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_8_OnPush_13, false ) );
    VKP_9.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_9_OnPush_14, false ) );
    VKP_0.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_0_OnPush_15, false ) );
    VKP_YES.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_YES_OnPush_16, false ) );
    VKP_NO.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_NO_OnPush_17, false ) );
    VKP_UP.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_UP_OnPush_18, false ) );
    VKP_DOWN.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_DOWN_OnPush_19, false ) );
    VKP_MENU.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_MENU_OnPush_20, false ) );
    VKP_RESET.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_RESET_OnPush_21, false ) );
    VKP_AREA.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_AREA_OnPush_22, false ) );
    VKP_OMIT.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_OMIT_OnPush_23, false ) );
    VKP_PART.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_PART_OnPush_24, false ) );
    VKP_CHIME.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_CHIME_OnPush_25, false ) );
    VKP_PA.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_PA_OnPush_26, false ) );
    VKP_MEDICAL.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_MEDICAL_OnPush_27, false ) );
    VKP_FIRE.OnDigitalPush.Add( new InputChangeHandlerWrapper( VKP_FIRE_OnPush_28, false ) );
    DEBUG.OnDigitalPush.Add( new InputChangeHandlerWrapper( DEBUG_OnPush_29, false ) );
    DEBUG.OnDigitalRelease.Add( new InputChangeHandlerWrapper( DEBUG_OnRelease_30, false ) );
    
    // Fills in the attribute list for the empty NVRAM structure and then hands that structure to
    // the base class through NVRAM.
    _SplusNVRAM.PopulateCustomAttributeList( true );
    
    NVRAM = _SplusNVRAM;
    
}

/// <summary>
/// Constructs the manager that FunctionMain and all the handlers use. A new instance replaces any
/// previous one in G_TEXE, and only the delegates assigned afterwards in FunctionMain are attached
/// to it.
/// </summary>
public override void LogosSimplSharpInitialize()
{
    G_TEXE  = new Zenvatix.SimplSharp.TexecomConnect.TexecomConnectManager();
    
    
}

/// <summary>
/// Passes the instance name, reference ID and string encoding to SplusObject and does nothing else.
/// The signals are created later, in LogosSplusInitialize, and not here.
/// </summary>
public UserModuleClass_TEXECOM_CONNECT_MANAGER_640__ZENVATIX__V2_0 ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}




}

}
