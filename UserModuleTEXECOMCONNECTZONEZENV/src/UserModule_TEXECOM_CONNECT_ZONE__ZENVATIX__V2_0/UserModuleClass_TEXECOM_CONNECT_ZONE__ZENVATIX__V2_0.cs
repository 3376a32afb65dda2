/*
 * Connects one Texecom zone object to a Crestron S+ module's signals. Pushes on two digital inputs
 * send omit and unomit commands to the zone, and ten digital outputs mirror zone states that the
 * zone reports back through delegate callbacks. LogosSplusInitialize builds the signals and wires
 * the push handlers, and LogosSimplSharpInitialize creates the zone object. FunctionMain then
 * assigns all ten callbacks before calling Initialise with the ZONENUM parameter. The push
 * handlers and the callbacks all work on the single G_ZONE field.
 */
using System;
using Crestron.SimplSharp;
using Crestron.Logos.SplusObjects;
using Zenvatix.SimplSharp.TexecomConnect;

namespace UserModule_TEXECOM_CONNECT_ZONE__ZENVATIX__V2_0
{
    public class UserModuleClass_TEXECOM_CONNECT_ZONE__ZENVATIX__V2_0 : SplusObject
    {
        /// <summary>
        /// Each index serves both as the signal's constructor index and as its key in the matching
        /// signal list. Inputs and outputs are counted separately, so OMIT_ZONE and SECURE can both
        /// use 0.
        /// </summary>
        private const uint OMIT_ZONE__DigitalInput__ = 0;
        private const uint UNOMIT_ZONE__DigitalInput__ = 1;
        private const uint SECURE__DigitalOutput__ = 0;
        private const uint ACTIVE__DigitalOutput__ = 1;
        private const uint TAMPERED__DigitalOutput__ = 2;
        private const uint SHORT__DigitalOutput__ = 3;
        private const uint FAULT__DigitalOutput__ = 4;
        private const uint FAILEDTEST__DigitalOutput__ = 5;
        private const uint ALARMED__DigitalOutput__ = 6;
        private const uint MANUALBYPASS__DigitalOutput__ = 7;
        private const uint AUTOBYPASS__DigitalOutput__ = 8;
        private const uint MASKED__DigitalOutput__ = 9;
        /// <summary>
        /// The parameter index is its key in m_ParameterList, separate from the input and output
        /// keys.
        /// </summary>
        private const uint ZONENUM__Parameter__ = 10;

        private DigitalInput OMIT_ZONE;
        private DigitalInput UNOMIT_ZONE;
        private DigitalOutput SECURE;
        private DigitalOutput ACTIVE;
        private DigitalOutput TAMPERED;
        private DigitalOutput SHORT;
        private DigitalOutput FAULT;
        private DigitalOutput FAILEDTEST;
        private DigitalOutput ALARMED;
        private DigitalOutput MANUALBYPASS;
        private DigitalOutput AUTOBYPASS;
        private DigitalOutput MASKED;
        private UShortParameter ZONENUM;

        /// <summary>
        /// Stays null until LogosSimplSharpInitialize creates it. It receives no zone number until
        /// FunctionMain calls Initialise.
        /// </summary>
        private TexecomZone G_ZONE;
        /// <summary>
        /// Has no fields of its own; it is assigned to the base NVRAM property at the end of
        /// LogosSplusInitialize.
        /// </summary>
        private SplusNVRAM _SplusNVRAM;

        /// <summary>
        /// Registered only on OnDigitalPush, so it runs when OMIT_ZONE goes high; a release does
        /// nothing. An exception from OmitZone goes to ObjectCatchHandler instead of the caller,
        /// and the finally block closes the thread context even then.
        /// </summary>
        private object OMIT_ZONE_OnPush_0(object __EventInfo__)
        {
            SignalEventArgs eventArgs = (SignalEventArgs)__EventInfo__;
            try
            {
                try
                {
                    SplusExecutionContext context = SplusThreadStartCode(eventArgs);
                    // Records the S+ source position in the context so errors raised by the next
                    // call can be traced to it.
                    context.SourceCodeLine = 86;
                    G_ZONE.OmitZone();
                }
                catch (Exception e)
                {
                    ObjectCatchHandler(e);
                }
            }
            finally
            {
                ObjectFinallyHandler(eventArgs);
            }
            // Returns the module instance rather than a result; the wrapper's caller receives it.
            return this;
        }

        /// <summary>
        /// Works like the omit handler but calls UnomitZone on a push of UNOMIT_ZONE. Sending omit
        /// and unomit in quick succession leaves their order to the zone object.
        /// </summary>
        private object UNOMIT_ZONE_OnPush_1(object __EventInfo__)
        {
            SignalEventArgs eventArgs = (SignalEventArgs)__EventInfo__;
            try
            {
                try
                {
                    SplusExecutionContext context = SplusThreadStartCode(eventArgs);
                    context.SourceCodeLine = 88;
                    G_ZONE.UnomitZone();
                }
                catch (Exception e)
                {
                    ObjectCatchHandler(e);
                }
            }
            finally
            {
                ObjectFinallyHandler(eventArgs);
            }
            return this;
        }

        /// <summary>
        /// Called by G_ZONE through its Secure delegate, not by an S+ event, so it uses the
        /// delegate thread start code. There is no catch block: an exception from setting the
        /// output runs the finally and then propagates to the zone's code.
        /// </summary>
        public void ONSECURE(ushort STATE)
        {
            try
            {
                SplusExecutionContext context = SplusSimplSharpDelegateThreadStartCode();
                context.SourceCodeLine = 91;
                // STATE is written to the output as given, with no conversion or range check.
                SECURE.Value = STATE;
            }
            finally
            {
                ObjectFinallyHandler();
            }
        }

        /// <summary>
        /// Same pattern as ONSECURE, driving ACTIVE from the zone's Active delegate.
        /// </summary>
        public void ONACTIVE(ushort STATE)
        {
            try
            {
                SplusExecutionContext context = SplusSimplSharpDelegateThreadStartCode();
                context.SourceCodeLine = 92;
                ACTIVE.Value = STATE;
            }
            finally
            {
                ObjectFinallyHandler();
            }
        }

        /// <summary>
        /// Bound to the zone's Tamper delegate but drives the output named TAMPERED.
        /// </summary>
        public void ONTAMPER(ushort STATE)
        {
            try
            {
                SplusExecutionContext context = SplusSimplSharpDelegateThreadStartCode();
                context.SourceCodeLine = 93;
                TAMPERED.Value = STATE;
            }
            finally
            {
                ObjectFinallyHandler();
            }
        }

        /// <summary>
        /// Driven by the Short delegate. Like the other callbacks, the output keeps its last value
        /// until the zone calls again.
        /// </summary>
        public void ONSHORT(ushort STATE)
        {
            try
            {
                SplusExecutionContext context = SplusSimplSharpDelegateThreadStartCode();
                context.SourceCodeLine = 94;
                SHORT.Value = STATE;
            }
            finally
            {
                ObjectFinallyHandler();
            }
        }

        /// <summary>
        /// Drives FAULT from the zone's Fault delegate.
        /// </summary>
        public void ONFAULT(ushort STATE)
        {
            try
            {
                SplusExecutionContext context = SplusSimplSharpDelegateThreadStartCode();
                context.SourceCodeLine = 95;
                FAULT.Value = STATE;
            }
            finally
            {
                ObjectFinallyHandler();
            }
        }

        /// <summary>
        /// Drives FAILEDTEST from the zone's FailedTest delegate.
        /// </summary>
        public void ONFAILEDTEST(ushort STATE)
        {
            try
            {
                SplusExecutionContext context = SplusSimplSharpDelegateThreadStartCode();
                context.SourceCodeLine = 96;
                FAILEDTEST.Value = STATE;
            }
            finally
            {
                ObjectFinallyHandler();
            }
        }

        /// <summary>
        /// Drives ALARMED from the zone's Alarmed delegate.
        /// </summary>
        public void ONALARMED(ushort STATE)
        {
            try
            {
                SplusExecutionContext context = SplusSimplSharpDelegateThreadStartCode();
                context.SourceCodeLine = 97;
                ALARMED.Value = STATE;
            }
            finally
            {
                ObjectFinallyHandler();
            }
        }

        /// <summary>
        /// Drives MANUALBYPASS from the zone's ManualBypass delegate.
        /// </summary>
        public void ONMANUALBYPASS(ushort STATE)
        {
            try
            {
                SplusExecutionContext context = SplusSimplSharpDelegateThreadStartCode();
                context.SourceCodeLine = 98;
                MANUALBYPASS.Value = STATE;
            }
            finally
            {
                ObjectFinallyHandler();
            }
        }

        /// <summary>
        /// Drives AUTOBYPASS from the zone's AutoBypass delegate.
        /// </summary>
        public void ONAUTOBYPASS(ushort STATE)
        {
            try
            {
                SplusExecutionContext context = SplusSimplSharpDelegateThreadStartCode();
                context.SourceCodeLine = 99;
                AUTOBYPASS.Value = STATE;
            }
            finally
            {
                ObjectFinallyHandler();
            }
        }

        /// <summary>
        /// Drives MASKED from the zone's Masked delegate.
        /// </summary>
        public void ONMASKED(ushort STATE)
        {
            try
            {
                SplusExecutionContext context = SplusSimplSharpDelegateThreadStartCode();
                context.SourceCodeLine = 100;
                MASKED.Value = STATE;
            }
            finally
            {
                ObjectFinallyHandler();
            }
        }

        /// <summary>
        /// Wires G_ZONE's callbacks to the output setters and then starts the zone. It relies on
        /// LogosSimplSharpInitialize having already created G_ZONE.
        /// </summary>
        public override object FunctionMain(object __obj__)
        {
            try
            {
                try
                {
                    SplusExecutionContext context = SplusFunctionMainStartCode();
                    context.SourceCodeLine = 109;
                    // Plain assignment replaces whatever delegate was held before, so each zone
                    // property drives exactly one setter here.
                    G_ZONE.Secure = new TexecomZone.ZoneInfoDelegate(ONSECURE);
                    context.SourceCodeLine = 110;
                    G_ZONE.Active = new TexecomZone.ZoneInfoDelegate(ONACTIVE);
                    context.SourceCodeLine = 111;
                    G_ZONE.Tamper = new TexecomZone.ZoneInfoDelegate(ONTAMPER);
                    context.SourceCodeLine = 112;
                    G_ZONE.Short = new TexecomZone.ZoneInfoDelegate(ONSHORT);
                    context.SourceCodeLine = 113;
                    G_ZONE.Fault = new TexecomZone.ZoneInfoDelegate(ONFAULT);
                    context.SourceCodeLine = 114;
                    G_ZONE.FailedTest = new TexecomZone.ZoneInfoDelegate(ONFAILEDTEST);
                    context.SourceCodeLine = 115;
                    G_ZONE.Alarmed = new TexecomZone.ZoneInfoDelegate(ONALARMED);
                    context.SourceCodeLine = 116;
                    G_ZONE.ManualBypass = new TexecomZone.ZoneInfoDelegate(ONMANUALBYPASS);
                    context.SourceCodeLine = 117;
                    G_ZONE.AutoBypass = new TexecomZone.ZoneInfoDelegate(ONAUTOBYPASS);
                    context.SourceCodeLine = 118;
                    G_ZONE.Masked = new TexecomZone.ZoneInfoDelegate(ONMASKED);
                    context.SourceCodeLine = 121;
                    // Runs only after all ten callbacks are set. Moving it above them would let
                    // the zone start while some of its callbacks are still unassigned.
                    // ZONENUM.Value is passed unchecked, so 0 or an out-of-range number goes to
                    // the zone as is.
                    G_ZONE.Initialise(ZONENUM.Value);
                }
                catch (Exception e)
                {
                    ObjectCatchHandler(e);
                }
            }
            finally
            {
                ObjectFinallyHandler();
            }
            // Returns the argument unchanged.
            return __obj__;
        }

        /// <summary>
        /// Constructs each signal with its index and registers it under the same key, so the lists
        /// and the constants stay matched. Push handlers are attached only after both inputs exist.
        /// </summary>
        public override void LogosSplusInitialize()
        {
            _SplusNVRAM = new SplusNVRAM(this);

            OMIT_ZONE = new DigitalInput(OMIT_ZONE__DigitalInput__, this);
            m_DigitalInputList.Add(OMIT_ZONE__DigitalInput__, OMIT_ZONE);

            UNOMIT_ZONE = new DigitalInput(UNOMIT_ZONE__DigitalInput__, this);
            m_DigitalInputList.Add(UNOMIT_ZONE__DigitalInput__, UNOMIT_ZONE);

            SECURE = new DigitalOutput(SECURE__DigitalOutput__, this);
            m_DigitalOutputList.Add(SECURE__DigitalOutput__, SECURE);

            ACTIVE = new DigitalOutput(ACTIVE__DigitalOutput__, this);
            m_DigitalOutputList.Add(ACTIVE__DigitalOutput__, ACTIVE);

            TAMPERED = new DigitalOutput(TAMPERED__DigitalOutput__, this);
            m_DigitalOutputList.Add(TAMPERED__DigitalOutput__, TAMPERED);

            SHORT = new DigitalOutput(SHORT__DigitalOutput__, this);
            m_DigitalOutputList.Add(SHORT__DigitalOutput__, SHORT);

            FAULT = new DigitalOutput(FAULT__DigitalOutput__, this);
            m_DigitalOutputList.Add(FAULT__DigitalOutput__, FAULT);

            FAILEDTEST = new DigitalOutput(FAILEDTEST__DigitalOutput__, this);
            m_DigitalOutputList.Add(FAILEDTEST__DigitalOutput__, FAILEDTEST);

            ALARMED = new DigitalOutput(ALARMED__DigitalOutput__, this);
            m_DigitalOutputList.Add(ALARMED__DigitalOutput__, ALARMED);

            MANUALBYPASS = new DigitalOutput(MANUALBYPASS__DigitalOutput__, this);
            m_DigitalOutputList.Add(MANUALBYPASS__DigitalOutput__, MANUALBYPASS);

            AUTOBYPASS = new DigitalOutput(AUTOBYPASS__DigitalOutput__, this);
            m_DigitalOutputList.Add(AUTOBYPASS__DigitalOutput__, AUTOBYPASS);

            MASKED = new DigitalOutput(MASKED__DigitalOutput__, this);
            m_DigitalOutputList.Add(MASKED__DigitalOutput__, MASKED);

            ZONENUM = new UShortParameter(ZONENUM__Parameter__, this);
            m_ParameterList.Add(ZONENUM__Parameter__, ZONENUM);

            // Only push events are subscribed, so releasing either input triggers nothing.
            OMIT_ZONE.OnDigitalPush.Add(new InputChangeHandlerWrapper(OMIT_ZONE_OnPush_0, false));
            UNOMIT_ZONE.OnDigitalPush.Add(new InputChangeHandlerWrapper(UNOMIT_ZONE_OnPush_1, false));

            // Builds the attribute list of the empty NVRAM structure before it is published to the
            // base class.
            _SplusNVRAM.PopulateCustomAttributeList(true);

            NVRAM = _SplusNVRAM;
        }

        public override void LogosSimplSharpInitialize()
        {
            // Created without a zone number; FunctionMain supplies that through Initialise.
            G_ZONE = new TexecomZone();
        }

        public UserModuleClass_TEXECOM_CONNECT_ZONE__ZENVATIX__V2_0(string InstanceName, string ReferenceID, CrestronStringEncoding nEncodingType)
            : base(InstanceName, ReferenceID, nEncodingType)
        {
        }

        /// <summary>
        /// Returns 1 for null and 0 otherwise, an integer in place of a bool.
        /// </summary>
        public int IsNull(object obj)
        {
            return (obj == null) ? 1 : 0;
        }

        /// <summary>
        /// Static, so a single critical section is shared by every instance of this module class.
        /// </summary>
        private static CCriticalSection g_criticalSection = new CCriticalSection();

        /// <summary>
        /// Marks the empty structure with SplusStructAttribute so the framework handles it as the
        /// module's NVRAM.
        /// </summary>
        [SplusStructAttribute(-1, true, false)]
        public class SplusNVRAM : SplusStructureBase
        {
            public SplusNVRAM(SplusObject __caller__) : base(__caller__)
            {
            }
        }

        /// <summary>
        /// Wraps CEvent so its bool results come back as 1 or 0. The members use new, not override,
        /// so calls made through a plain CEvent reference reach the base methods and get bools.
        /// </summary>
        public class __CEvent__ : CEvent
        {
            public __CEvent__()
            {
            }

            public new void Close()
            {
                base.Close();
            }

            public new int Reset()
            {
                // Converts the base bool result to 1 for true and 0 for false.
                return base.Reset() ? 1 : 0;
            }

            public new int Set()
            {
                return base.Set() ? 1 : 0;
            }

            /// <summary>
            /// Passes the timeout straight to the base Wait and turns its bool result into 1 or 0.
            /// </summary>
            public new int Wait(int timeOutInMs)
            {
                return base.Wait(timeOutInMs) ? 1 : 0;
            }
        }

        /// <summary>
        /// Same wrapping for CMutex: WaitForMutex returns 1 or 0, and Close and ReleaseMutex
        /// forward unchanged.
        /// </summary>
        public class __CMutex__ : CMutex
        {
            public __CMutex__()
            {
            }

            public new void Close()
            {
                base.Close();
            }

            public new void ReleaseMutex()
            {
                base.ReleaseMutex();
            }

            public new int WaitForMutex()
            {
                // 1 means the base WaitForMutex returned true, 0 that it returned false.
                return base.WaitForMutex() ? 1 : 0;
            }
        }
    }
}
