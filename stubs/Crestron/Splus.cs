// Stand-in for the Crestron runtime (Crestron.Logos.SplusObjects and friends): the SIMPL+ object
// model that the modules are built on, plus the host's side of it (setting parameters, driving
// digital inputs, reading outputs and learning of their changes). A module's field names are its
// signal names.
using System;
using System.Collections.Generic;
using System.Reflection;
using Crestron.SimplSharp;

namespace Amib.Threading.Internal
{
    public delegate object SmartThreadSPLUSGLobalEventHandler(object eventInfo);
}

namespace Crestron.Logos.SplusLibrary
{
    public static class Functions
    {
        public static bool TestForTrue(int value) { return value != 0; }

        public static int BoolToInt(bool value) { return value ? 1 : 0; }
    }
}

namespace Crestron.Logos.SplusObjects
{
    using Amib.Threading.Internal;

    public enum CrestronStringEncoding
    {
        eEncodingASCII = 1,
    }

    public class SplusExecutionContext
    {
        public int SourceCodeLine { get; set; }
    }

    public class SignalEventArgs : EventArgs
    {
    }

    public class InputChangeHandlerWrapper
    {
        private readonly SmartThreadSPLUSGLobalEventHandler handler;

        public InputChangeHandlerWrapper(SmartThreadSPLUSGLobalEventHandler handler, bool runOnce)
        {
            this.handler = handler;
        }

        internal void Invoke(SignalEventArgs args) { handler(args); }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class SplusStructAttribute : Attribute
    {
        public SplusStructAttribute(int size, bool isNvram, bool isArray) { }
    }

    /// <summary>
    /// Nothing is stored by this stub's NVRAM support, so a module's nonvolatile values start
    /// afresh on each run. A Crestron control system keeps them across program restarts.
    /// </summary>
    public class SplusStructureBase
    {
        public SplusStructureBase(SplusObject caller) { }

        public void PopulateCustomAttributeList(bool isNvram) { }
    }

    public abstract class Signal
    {
        protected Signal(uint index, SplusObject owner)
        {
            Index = index;
            Owner = owner;
        }

        public uint Index { get; private set; }

        protected SplusObject Owner { get; private set; }
    }

    public class DigitalInput : Signal
    {
        private ushort value;

        public DigitalInput(uint index, SplusObject owner) : base(index, owner)
        {
            OnDigitalPush = new List<InputChangeHandlerWrapper>();
            OnDigitalRelease = new List<InputChangeHandlerWrapper>();
        }

        public List<InputChangeHandlerWrapper> OnDigitalPush { get; private set; }

        public List<InputChangeHandlerWrapper> OnDigitalRelease { get; private set; }

        /// <summary>The level. Setting it (host side) runs the push handlers on a rising edge and
        /// the release handlers on a falling edge.</summary>
        public ushort Value
        {
            get { return value; }
            set
            {
                ushort level = (ushort)(value != 0 ? 1 : 0);
                if (level == this.value) return;
                this.value = level;
                // The handlers run one after another on the thread that sets the level, and they
                // finish before the setter returns. The Crestron runtime runs SIMPL+ event
                // handlers on its own threads.
                foreach (var handler in (level == 1 ? OnDigitalPush : OnDigitalRelease).ToArray())
                    handler.Invoke(new SignalEventArgs());
            }
        }

        /// <summary>Host side: a level already present when the program starts, without an edge.</summary>
        public void Preset(ushort level) { value = (ushort)(level != 0 ? 1 : 0); }
    }

    public abstract class Output : Signal
    {
        protected Output(uint index, SplusObject owner) : base(index, owner) { }

        protected void Changed(object value) { Owner.RaiseOutputChanged(this, value); }
    }

    /// <summary>A digital or analog output: a change of value reaches the host.</summary>
    public abstract class UShortOutput : Output
    {
        private ushort value;

        protected UShortOutput(uint index, SplusObject owner) : base(index, owner) { }

        public ushort Value
        {
            get { return value; }
            set
            {
                if (this.value == value) return;
                this.value = value;
                Changed(value);
            }
        }
    }

    public class DigitalOutput : UShortOutput
    {
        public DigitalOutput(uint index, SplusObject owner) : base(index, owner) { }
    }

    public class AnalogOutput : UShortOutput
    {
        public AnalogOutput(uint index, SplusObject owner) : base(index, owner) { }
    }

    public class StringOutput : Output
    {
        public StringOutput(uint index, SplusObject owner) : base(index, owner) { Value = string.Empty; }

        public string Value { get; private set; }

        public void UpdateValue(string value)
        {
            Value = value;
            Changed(value);
        }
    }

    public class StringParameter : Signal
    {
        public StringParameter(uint index, SplusObject owner) : base(index, owner) { Value = string.Empty; }

        /// <summary>Set by the host before the module starts.</summary>
        public string Value { get; set; }

        public SimplSharpString ToSimplSharpString() { return new SimplSharpString(Value); }
    }

    public class UShortParameter : Signal
    {
        public UShortParameter(uint index, SplusObject owner) : base(index, owner) { }

        /// <summary>Set by the host before the module starts.</summary>
        public ushort Value { get; set; }
    }

    public class SocketInfo
    {
        public SocketInfo(int count, SplusObject owner) { }

        public string ResolveHostName(string hostName)
        {
            var addresses = System.Net.Dns.GetHostAddresses(hostName);
            return addresses.Length > 0 ? addresses[0].ToString() : hostName;
        }
    }

    public static class InitialParametersClass
    {
        public static Func<string, string> ResolveHostName { get; set; }
    }

    public abstract class SplusObject
    {
        protected Dictionary<uint, DigitalInput> m_DigitalInputList = new Dictionary<uint, DigitalInput>();
        protected Dictionary<uint, DigitalOutput> m_DigitalOutputList = new Dictionary<uint, DigitalOutput>();
        protected Dictionary<uint, AnalogOutput> m_AnalogOutputList = new Dictionary<uint, AnalogOutput>();
        protected Dictionary<uint, StringOutput> m_StringOutputList = new Dictionary<uint, StringOutput>();
        protected Dictionary<uint, Signal> m_ParameterList = new Dictionary<uint, Signal>();

        protected SplusObject(string InstanceName, string ReferenceID, CrestronStringEncoding nEncodingType)
        {
            this.InstanceName = InstanceName;
        }

        public string InstanceName { get; private set; }

        protected SplusStructureBase NVRAM { get; set; }

        public virtual void LogosSplusInitialize() { }

        public virtual void LogosSimplSharpInitialize() { }

        public virtual object FunctionMain(object __obj__) { return __obj__; }

        protected SplusExecutionContext SplusThreadStartCode(SignalEventArgs args) { return new SplusExecutionContext(); }

        protected SplusExecutionContext SplusSimplSharpDelegateThreadStartCode() { return new SplusExecutionContext(); }

        protected SplusExecutionContext SplusFunctionMainStartCode() { return new SplusExecutionContext(); }

        protected void ObjectCatchHandler(Exception e)
        {
            ErrorLog.Error("{0}: {1}", InstanceName, e);
        }

        protected void ObjectFinallyHandler() { }

        protected void ObjectFinallyHandler(SignalEventArgs args) { }

        /// <summary>Host side: each output change, with the output's signal name and new value.</summary>
        public event Action<string, object> OutputChanged;

        internal void RaiseOutputChanged(Output output, object value)
        {
            var handler = OutputChanged;
            if (handler != null) handler(SignalName(output), value);
        }

        /// <summary>Host side: the signal (input, output or parameter) of that name, or null.</summary>
        public T FindSignal<T>(string name) where T : class
        {
            var field = GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return field == null ? null : field.GetValue(this) as T;
        }

        private string SignalName(Signal signal)
        {
            foreach (var field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.GetValue(this) == signal) return field.Name;
            }
            return signal.Index.ToString();
        }
    }
}
