/*
 * Bridges a control system's digital signals to an area object from the TexecomConnect library: a
 * rising edge on any of six inputs sends that area a numbered command, and the area's state
 * callbacks drive six digital outputs. LogosSplusInitialize builds the signals and hooks the push
 * handlers, LogosSimplSharpInitialize creates the area object, and FunctionMain wires the
 * callbacks and then initialises the area with the AREA parameter. The push handlers and
 * FunctionMain all dereference G_AREA, so they rely on it having been created first. Outputs only
 * change when the area object calls back; the module keeps no state of its own beyond its signal
 * objects.
 */
using System;
using Crestron.SimplSharp;
using Crestron.Logos.SplusObjects;

namespace UserModule_TEXECOM_CONNECT_AREA_640__ZENVATIX__V2_0
{
    public class UserModuleClass_TEXECOM_CONNECT_AREA_640__ZENVATIX__V2_0 : Crestron.Logos.SplusObjects.SplusObject
    {
        /// <summary>
        /// Static, so a single lock object is shared by every instance of this module in the
        /// program.
        /// </summary>
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        
        
        
        /// <summary>
        /// These indices are the keys under which each signal is registered in its list; inputs and
        /// outputs are numbered separately, so 0 names both FULLARM and DISARMED without conflict.
        /// </summary>
        const uint FULLARM__DigitalInput__ = 0;
        const uint PARTARM1__DigitalInput__ = 1;
        const uint PARTARM2__DigitalInput__ = 2;
        const uint PARTARM3__DigitalInput__ = 3;
        const uint DISARM__DigitalInput__ = 4;
        const uint RESETAREA__DigitalInput__ = 5;
        const uint DISARMED__DigitalOutput__ = 0;
        const uint AREAINEXIT__DigitalOutput__ = 1;
        const uint AREAINENTRY__DigitalOutput__ = 2;
        const uint AREAARMED__DigitalOutput__ = 3;
        const uint AREAPARTARMED__DigitalOutput__ = 4;
        const uint AREAINALARM__DigitalOutput__ = 5;
        /// <summary>
        /// Key for the AREA entry in m_ParameterList, separate from both signal numberings.
        /// </summary>
        const uint AREA__Parameter__ = 10;
        Crestron.Logos.SplusObjects.DigitalInput FULLARM;
        Crestron.Logos.SplusObjects.DigitalInput PARTARM1;
        Crestron.Logos.SplusObjects.DigitalInput PARTARM2;
        Crestron.Logos.SplusObjects.DigitalInput PARTARM3;
        Crestron.Logos.SplusObjects.DigitalInput DISARM;
        Crestron.Logos.SplusObjects.DigitalInput RESETAREA;
        Crestron.Logos.SplusObjects.DigitalOutput DISARMED;
        Crestron.Logos.SplusObjects.DigitalOutput AREAINEXIT;
        Crestron.Logos.SplusObjects.DigitalOutput AREAINENTRY;
        Crestron.Logos.SplusObjects.DigitalOutput AREAARMED;
        Crestron.Logos.SplusObjects.DigitalOutput AREAPARTARMED;
        Crestron.Logos.SplusObjects.DigitalOutput AREAINALARM;
        Crestron.Logos.SplusObjects.UShortParameter AREA;
        /// <summary>
        /// Assigned only in LogosSimplSharpInitialize; every push handler and FunctionMain call
        /// through it, so a push arriving before it exists would fail with a null reference inside
        /// the handler's try block.
        /// </summary>
        Zenvatix.SimplSharp.TexecomConnect.TexecomArea G_AREA;
        UserModuleClass_TEXECOM_CONNECT_AREA_640__ZENVATIX__V2_0.SplusNVRAM _SplusNVRAM = null;
        /// <summary>
        /// Wraps CEvent so that Reset, Set and Wait report 1 for true and 0 for false, giving
        /// integer results instead of bool.
        /// </summary>
        public class __CEvent__ : CEvent
        {
            public __CEvent__() : base() {}
            public new void Close() { base.Close(); }
        
            public new int Reset() { return base.Reset() ? 1 : 0; }
        
            public new int Set() { return base.Set() ? 1 : 0; }
        
            public new int Wait( int timeOutInMs ) { return base.Wait( timeOutInMs ) ? 1 : 0; }
        
        }
        
        /// <summary>
        /// Same integer-result wrapping as the event class, applied to WaitForMutex.
        /// </summary>
        public class __CMutex__ : CMutex
        {
            public __CMutex__() : base() {}
            public new void Close() { base.Close(); }
        
            public new int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; }
        
            public new void ReleaseMutex() { base.ReleaseMutex(); }
        
        }
        
        /// <summary>
        /// Returns 1 when obj is null and 0 otherwise, an integer test rather than a bool.
        /// </summary>
        public int IsNull( object obj ) { return ( obj == null ) ? 1 : 0; }
        
        /// <summary>
        /// Runs on each rising edge of FULLARM and sends command 0 to the area. Any exception from
        /// the command is passed to ObjectCatchHandler, and ObjectFinallyHandler runs on every
        /// path.
        /// </summary>
        object FULLARM_OnPush_0( Object __EventInfo__ )
        
            { 
            // This cast sits before the try, so event info that is not SignalEventArgs throws an
            // InvalidCastException that ObjectCatchHandler never sees.
            SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                
                __context__.SourceCodeLine = 90;
                // Command codes follow the input index order: FULLARM is input 0 and sends 0,
                // PARTARM1 is 1 and sends 1, and so on up to RESETAREA, input 5, sending 5.
                G_AREA . AreaCommand ( (ushort)( 0 ) ) ; 
                
                
            }
            catch(Exception ObjectCatchHandlerExeption)
            {
                ObjectCatchHandler(ObjectCatchHandlerExeption);
            }
            finally
            {
                ObjectFinallyHandler( __SignalEventArg__ );
            }
            return this;
            
        }
        
    
    /// <summary>
    /// Same pattern as the FULLARM handler, sending command 1 on a PARTARM1 push.
    /// </summary>
    object PARTARM1_OnPush_1( Object __EventInfo__ )
    
        { 
        SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
            
            __context__.SourceCodeLine = 91;
            G_AREA . AreaCommand ( (ushort)( 1 ) ) ; 
            
            
        }
        catch(Exception ObjectCatchHandlerExeption)
        {
            ObjectCatchHandler(ObjectCatchHandlerExeption);
        }
        finally
        {
            ObjectFinallyHandler( __SignalEventArg__ );
        }
        return this;
        
    }
    

    /// <summary>
    /// Sends command 2 on a PARTARM2 push.
    /// </summary>
    object PARTARM2_OnPush_2( Object __EventInfo__ )
    
        { 
        SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
            
            __context__.SourceCodeLine = 92;
            G_AREA . AreaCommand ( (ushort)( 2 ) ) ; 
            
            
        }
        catch(Exception ObjectCatchHandlerExeption)
        {
            ObjectCatchHandler(ObjectCatchHandlerExeption);
        }
        finally
        {
            ObjectFinallyHandler( __SignalEventArg__ );
        }
        return this;
        
    }
    

    /// <summary>
    /// Sends command 3 on a PARTARM3 push.
    /// </summary>
    object PARTARM3_OnPush_3( Object __EventInfo__ )
    
        { 
        SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
            
            __context__.SourceCodeLine = 93;
            G_AREA . AreaCommand ( (ushort)( 3 ) ) ; 
            
            
        }
        catch(Exception ObjectCatchHandlerExeption)
        {
            ObjectCatchHandler(ObjectCatchHandlerExeption);
        }
        finally
        {
            ObjectFinallyHandler( __SignalEventArg__ );
        }
        return this;
        
    }
    

    /// <summary>
    /// Sends command 4 on a DISARM push.
    /// </summary>
    object DISARM_OnPush_4( Object __EventInfo__ )
    
        { 
        SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
            
            __context__.SourceCodeLine = 94;
            G_AREA . AreaCommand ( (ushort)( 4 ) ) ; 
            
            
        }
        catch(Exception ObjectCatchHandlerExeption)
        {
            ObjectCatchHandler(ObjectCatchHandlerExeption);
        }
        finally
        {
            ObjectFinallyHandler( __SignalEventArg__ );
        }
        return this;
        
    }
    

    /// <summary>
    /// Sends command 5 on a RESETAREA push, the last of the six commands.
    /// </summary>
    object RESETAREA_OnPush_5( Object __EventInfo__ )
    
        { 
        SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
            
            __context__.SourceCodeLine = 95;
            G_AREA . AreaCommand ( (ushort)( 5 ) ) ; 
            
            
        }
        catch(Exception ObjectCatchHandlerExeption)
        {
            ObjectCatchHandler(ObjectCatchHandlerExeption);
        }
        finally
        {
            ObjectFinallyHandler( __SignalEventArg__ );
        }
        return this;
        
    }
    

    /// <summary>
    /// Called by the area object through the Disarmed delegate set in FunctionMain, not by a
    /// signal. It has no catch block, so an exception here reaches the area object's calling code
    /// after ObjectFinallyHandler has run.
    /// </summary>
    public void ONDISARMED ( ushort STATE  )  
        { 
        try
        {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            
            __context__.SourceCodeLine = 97;
            // STATE is written through unchanged, so the output follows whatever value the area
            // object reports.
            DISARMED  .Value = (ushort) ( STATE ) ; 
            
            
        }
        finally
        {
            ObjectFinallyHandler(  );
        }
        
    }
    

    /// <summary>
    /// Mirrors the area's exit state onto AREAINEXIT; same callback pattern as ONDISARMED.
    /// </summary>
    public void ONAREAINEXIT ( ushort STATE  )  
        { 
        try
        {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            
            __context__.SourceCodeLine = 98;
            AREAINEXIT  .Value = (ushort) ( STATE ) ; 
            
            
        }
        finally
        {
            ObjectFinallyHandler(  );
        }
        
    }
    

    /// <summary>
    /// Mirrors the area's entry state onto AREAINENTRY.
    /// </summary>
    public void ONAREAINENTRY ( ushort STATE  )  
        { 
        try
        {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            
            __context__.SourceCodeLine = 99;
            AREAINENTRY  .Value = (ushort) ( STATE ) ; 
            
            
        }
        finally
        {
            ObjectFinallyHandler(  );
        }
        
    }
    

    /// <summary>
    /// Mirrors the area's armed state onto AREAARMED.
    /// </summary>
    public void ONAREAARMED ( ushort STATE  )  
        { 
        try
        {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            
            __context__.SourceCodeLine = 100;
            AREAARMED  .Value = (ushort) ( STATE ) ; 
            
            
        }
        finally
        {
            ObjectFinallyHandler(  );
        }
        
    }
    

    /// <summary>
    /// Mirrors the area's part-armed state onto AREAPARTARMED.
    /// </summary>
    public void ONAREAPARTARMED ( ushort STATE  )  
        { 
        try
        {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            
            __context__.SourceCodeLine = 101;
            AREAPARTARMED  .Value = (ushort) ( STATE ) ; 
            
            
        }
        finally
        {
            ObjectFinallyHandler(  );
        }
        
    }
    

    /// <summary>
    /// Mirrors the area's alarm state onto AREAINALARM.
    /// </summary>
    public void ONAREAINALARM ( ushort STATE  )  
        { 
        try
        {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            
            __context__.SourceCodeLine = 102;
            AREAINALARM  .Value = (ushort) ( STATE ) ; 
            
            
        }
        finally
        {
            ObjectFinallyHandler(  );
        }
        
    }
    

    /// <summary>
    /// Wires all six callbacks before calling Initialise, so any state report the area raises from
    /// Initialise onward finds a handler and reaches the outputs. Exceptions go to
    /// ObjectCatchHandler, which means a failed Initialise does not stop the module.
    /// </summary>
    public override object FunctionMain (  object __obj__ ) 
        { 
        try
        {
            SplusExecutionContext __context__ = SplusFunctionMainStartCode();
            
            __context__.SourceCodeLine = 111;
            // Each method group becomes a delegate bound to this instance, so reports from this
            // area object update only this module's outputs.
            G_AREA . Disarmed = ONDISARMED;
            __context__.SourceCodeLine = 112;
            G_AREA . AreaInExit = ONAREAINEXIT;
            __context__.SourceCodeLine = 113;
            G_AREA . AreaInEntry = ONAREAINENTRY;
            __context__.SourceCodeLine = 114;
            G_AREA . AreaArmed = ONAREAARMED;
            __context__.SourceCodeLine = 115;
            G_AREA . AreaPartArmed = ONAREAPARTARMED;
            __context__.SourceCodeLine = 116;
            G_AREA . AreaInAlarm = ONAREAINALARM;
            __context__.SourceCodeLine = 118;
            // The AREA parameter value is passed as a ushort; it is read here, once, so changing
            // which area this module follows takes effect only through another Initialise call.
            G_AREA . Initialise ( (ushort)( AREA  .Value ) ) ; 
            
            
        }
        catch(Exception ObjectCatchHandlerExeption)
        {
            ObjectCatchHandler(ObjectCatchHandlerExeption);
        }
        finally
        {
            ObjectFinallyHandler();
        }
        // Hands the argument back unchanged; the result plays no other part in this method.
        return __obj__;
        }
        
    /// <summary>
    /// Creates the NVRAM structure and every signal and parameter, registering each in its list
    /// under its index constant. Push handlers are attached only after all signals exist, and NVRAM
    /// is assigned last, after its attribute list has been populated.
    /// </summary>
    public override void LogosSplusInitialize()
    {
        _SplusNVRAM = new SplusNVRAM( this );
        
        FULLARM  = new Crestron.Logos.SplusObjects.DigitalInput( FULLARM__DigitalInput__, this );
        m_DigitalInputList.Add( FULLARM__DigitalInput__, FULLARM );
        
        PARTARM1  = new Crestron.Logos.SplusObjects.DigitalInput( PARTARM1__DigitalInput__, this );
        m_DigitalInputList.Add( PARTARM1__DigitalInput__, PARTARM1 );
        
        PARTARM2  = new Crestron.Logos.SplusObjects.DigitalInput( PARTARM2__DigitalInput__, this );
        m_DigitalInputList.Add( PARTARM2__DigitalInput__, PARTARM2 );
        
        PARTARM3  = new Crestron.Logos.SplusObjects.DigitalInput( PARTARM3__DigitalInput__, this );
        m_DigitalInputList.Add( PARTARM3__DigitalInput__, PARTARM3 );
        
        DISARM  = new Crestron.Logos.SplusObjects.DigitalInput( DISARM__DigitalInput__, this );
        m_DigitalInputList.Add( DISARM__DigitalInput__, DISARM );
        
        RESETAREA  = new Crestron.Logos.SplusObjects.DigitalInput( RESETAREA__DigitalInput__, this );
        m_DigitalInputList.Add( RESETAREA__DigitalInput__, RESETAREA );
        
        DISARMED  = new Crestron.Logos.SplusObjects.DigitalOutput( DISARMED__DigitalOutput__, this );
        m_DigitalOutputList.Add( DISARMED__DigitalOutput__, DISARMED );
        
        AREAINEXIT  = new Crestron.Logos.SplusObjects.DigitalOutput( AREAINEXIT__DigitalOutput__, this );
        m_DigitalOutputList.Add( AREAINEXIT__DigitalOutput__, AREAINEXIT );
        
        AREAINENTRY  = new Crestron.Logos.SplusObjects.DigitalOutput( AREAINENTRY__DigitalOutput__, this );
        m_DigitalOutputList.Add( AREAINENTRY__DigitalOutput__, AREAINENTRY );
        
        AREAARMED  = new Crestron.Logos.SplusObjects.DigitalOutput( AREAARMED__DigitalOutput__, this );
        m_DigitalOutputList.Add( AREAARMED__DigitalOutput__, AREAARMED );
        
        AREAPARTARMED  = new Crestron.Logos.SplusObjects.DigitalOutput( AREAPARTARMED__DigitalOutput__, this );
        m_DigitalOutputList.Add( AREAPARTARMED__DigitalOutput__, AREAPARTARMED );
        
        AREAINALARM  = new Crestron.Logos.SplusObjects.DigitalOutput( AREAINALARM__DigitalOutput__, this );
        m_DigitalOutputList.Add( AREAINALARM__DigitalOutput__, AREAINALARM );
        
        AREA = new Crestron.Logos.SplusObjects.UShortParameter( AREA__Parameter__, this );
        m_ParameterList.Add( AREA__Parameter__, AREA );
        
        
        // Registers on OnDigitalPush, so the handler runs on the rising edge only; releasing the
        // input sends nothing.
        FULLARM.OnDigitalPush.Add( new InputChangeHandlerWrapper( FULLARM_OnPush_0, false ) );
        
        PARTARM1.OnDigitalPush.Add( new InputChangeHandlerWrapper( PARTARM1_OnPush_1, false ) );
        
        PARTARM2.OnDigitalPush.Add( new InputChangeHandlerWrapper( PARTARM2_OnPush_2, false ) );
        
        PARTARM3.OnDigitalPush.Add( new InputChangeHandlerWrapper( PARTARM3_OnPush_3, false ) );
        
        DISARM.OnDigitalPush.Add( new InputChangeHandlerWrapper( DISARM_OnPush_4, false ) );
        
        RESETAREA.OnDigitalPush.Add( new InputChangeHandlerWrapper( RESETAREA_OnPush_5, false ) );
        
        // Populates the attribute list before NVRAM is published to the base class, so the base
        // only ever sees a populated structure.
        _SplusNVRAM.PopulateCustomAttributeList( true );
        
        NVRAM = _SplusNVRAM;
        
    }
    
    /// <summary>
    /// The only place G_AREA is created; everything that calls through G_AREA depends on this
    /// having run.
    /// </summary>
    public override void LogosSimplSharpInitialize()
    {
        G_AREA  = new Zenvatix.SimplSharp.TexecomConnect.TexecomArea();
        
        
    }
    
    /// <summary>
    /// Passes the instance name, reference ID and string encoding straight to the base class; all
    /// setup happens in the two initialise methods.
    /// </summary>
    public UserModuleClass_TEXECOM_CONNECT_AREA_640__ZENVATIX__V2_0 ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}
    
    /// <summary>
    /// Declares no fields of its own, so this module stores nothing in its NVRAM structure.
    /// </summary>
    [SplusStructAttribute(-1, true, false)]
    public class SplusNVRAM : SplusStructureBase
    {
    
        public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ) {}
        
        
    }
    
    
}

}
