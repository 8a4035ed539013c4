// Stand-in for the Crestron SIMPL+ runtime and SIMPL# library (the host), not the real thing:
// only the types and members that the module and BluOSClient call, plus the host's side
// (setting inputs and parameters by signal name, observing outputs).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Crestron.Logos.SplusObjects;

namespace Crestron.SimplSharp
{
    public enum CrestronStringEncoding { eEncodingASCII, eEncodingUTF16 }

    public class SimplSharpString
    {
        private readonly string value;

        public SimplSharpString(string value) => this.value = value ?? "";

        public static implicit operator SimplSharpString(string value) => new SimplSharpString(value);

        public override string ToString() => value;
    }

    public static class CrestronConsole
    {
        /// <summary>
        /// This stub writes to standard output, whereas the SIMPL# library prints to the control
        /// system's console.
        /// </summary>
        public static void PrintLine(string message) => Console.WriteLine(message);
    }

    public static class CrestronEthernetHelper
    {
        public enum ETHERNET_PARAMETER_TO_GET { GET_CURRENT_IP_ADDRESS, GET_CURRENT_IP_MASK }

        public static string GetEthernetParameter(ETHERNET_PARAMETER_TO_GET parameter, short adapterId) =>
            parameter == ETHERNET_PARAMETER_TO_GET.GET_CURRENT_IP_ADDRESS ? "127.0.0.1" : "255.0.0.0";
    }

    /// <summary>
    /// This stub has no members, while the SIMPL# class provides Enter, Leave and TryEnter for
    /// locking.
    /// </summary>
    public class CCriticalSection
    {
    }

    public class CEvent
    {
        private readonly EventWaitHandle handle = new EventWaitHandle(false, EventResetMode.AutoReset);

        public void Close() => handle.Close();

        public bool Reset() => handle.Reset();

        public bool Set() => handle.Set();

        public bool Wait(int timeOutInMs) => handle.WaitOne(timeOutInMs);
    }

    public class CMutex
    {
        private readonly Mutex mutex = new Mutex();

        public void Close() => mutex.Close();

        public void ReleaseMutex() => mutex.ReleaseMutex();

        public bool WaitForMutex() => mutex.WaitOne();
    }
}

namespace Crestron.Logos.SplusLibrary
{
    using Crestron.SimplSharp;

    public static class Functions
    {
        public static int BoolToInt(bool value) => value ? 1 : 0;

        public static bool TestForTrue(int value) => value != 0;
    }

    public static class Params
    {
        public const CrestronStringEncoding DEFAULT_STRING_ENCODING = CrestronStringEncoding.eEncodingASCII;
    }

    public class CrestronString
    {
        private readonly int capacity;
        private string value = "";

        public CrestronString(CrestronStringEncoding encoding, int capacity, SplusObject owner) => this.capacity = capacity;

        public void UpdateValue(string text) => value = text.Length > capacity ? text.Substring(0, capacity) : text;

        public override string ToString() => value;
    }
}

namespace Crestron.Logos.SplusObjects
{
    using Crestron.SimplSharp;
    using Crestron.Logos.SplusLibrary;

    public class SplusExecutionContext
    {
    }

    public class SignalEventArgs : EventArgs
    {
    }

    public class InputChangeHandlerWrapper
    {
        private readonly Func<object, object> handler;

        public InputChangeHandlerWrapper(Func<object, object> handler, bool isStatic) => this.handler = handler;

        internal static void RunAll(List<InputChangeHandlerWrapper> handlers)
        {
            foreach (var wrapper in handlers)
                wrapper.handler(new SignalEventArgs());
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class SplusStructAttribute : Attribute
    {
        public SplusStructAttribute(int index, bool isNvram, bool isGlobal)
        {
        }
    }

    public class SplusStructureBase
    {
        public SplusStructureBase(SplusObject owner)
        {
        }

        public void PopulateCustomAttributeList(bool isNvram)
        {
        }
    }

    public abstract class SplusObject
    {
        private readonly string instanceName;

        protected readonly Dictionary<uint, DigitalInput> m_DigitalInputList = new();
        protected readonly Dictionary<uint, DigitalOutput> m_DigitalOutputList = new();
        protected readonly Dictionary<uint, AnalogInput> m_AnalogInputList = new();
        protected readonly Dictionary<uint, AnalogOutput> m_AnalogOutputList = new();
        protected readonly Dictionary<uint, StringInput> m_StringInputList = new();
        protected readonly Dictionary<uint, StringOutput> m_StringOutputList = new();
        protected readonly Dictionary<uint, object> m_ParameterList = new();
        protected SplusStructureBase NVRAM;

        protected SplusObject(string instanceName, string referenceId, CrestronStringEncoding encoding) =>
            this.instanceName = instanceName;

        public event Action<string, string> OutputChanged;

        public abstract void LogosSplusInitialize();

        public abstract void LogosSimplSharpInitialize();

        public abstract object FunctionMain(object obj);

        public void SetInput(string name, string value)
        {
            switch (Signal(name))
            {
                case DigitalInput digital when value == null:
                    digital.Set(true);
                    digital.Set(false);
                    break;
                case DigitalInput digital:
                    digital.Set(value != "0");
                    break;
                case AnalogInput analog:
                    analog.Set(ushort.Parse(value));
                    break;
                case StringInput serial:
                    serial.Set(value ?? "");
                    break;
                case UShortParameter number:
                    number.Value = ushort.Parse(value);
                    break;
                case StringParameter text:
                    text.Value = value ?? "";
                    break;
                default:
                    throw new ArgumentException("no input or parameter named " + name);
            }
        }

        public string Output(string name) => Signal(name) switch
        {
            DigitalOutput digital => digital.Value.ToString(),
            StringOutput serial => serial.Value,
            _ => throw new ArgumentException("no output named " + name),
        };

        internal void Changed(object signal, string value)
        {
            foreach (var field in GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                if (ReferenceEquals(field.GetValue(this), signal))
                    OutputChanged?.Invoke(field.Name.Replace("__POUND__", "#").Replace("__DOLLAR__", "$"), value);
        }

        protected SplusExecutionContext SplusFunctionMainStartCode() => new SplusExecutionContext();

        protected SplusExecutionContext SplusThreadStartCode(SignalEventArgs args) => new SplusExecutionContext();

        protected SplusExecutionContext SplusSimplSharpDelegateThreadStartCode() => new SplusExecutionContext();

        protected void ObjectCatchHandler(Exception e) => CrestronConsole.PrintLine($"{instanceName}: {e}");

        protected void ObjectFinallyHandler()
        {
        }

        protected void ObjectFinallyHandler(SignalEventArgs args)
        {
        }

        private object Signal(string name) =>
            GetType().GetField(name.Replace("#", "__POUND__").Replace("$", "__DOLLAR__"), BindingFlags.Instance | BindingFlags.NonPublic)
                ?.GetValue(this);
    }

    public class DigitalInput
    {
        public readonly List<InputChangeHandlerWrapper> OnDigitalPush = new();
        public readonly List<InputChangeHandlerWrapper> OnDigitalRelease = new();

        public DigitalInput(uint number, SplusObject owner)
        {
        }

        public ushort Value { get; private set; }

        internal void Set(bool high)
        {
            if (high == (Value == 1))
                return;
            Value = (ushort)(high ? 1 : 0);
            InputChangeHandlerWrapper.RunAll(high ? OnDigitalPush : OnDigitalRelease);
        }
    }

    public class AnalogInput
    {
        public readonly List<InputChangeHandlerWrapper> OnAnalogChange = new();

        public AnalogInput(uint number, SplusObject owner)
        {
        }

        public ushort UshortValue { get; private set; }

        internal void Set(ushort value)
        {
            UshortValue = value;
            InputChangeHandlerWrapper.RunAll(OnAnalogChange);
        }
    }

    public class StringInput
    {
        public readonly List<InputChangeHandlerWrapper> OnSerialChange = new();
        private readonly int capacity;
        private string value = "";

        public StringInput(uint number, int capacity, SplusObject owner) => this.capacity = capacity;

        public SimplSharpString ToSimplSharpString() => value;

        internal void Set(string text)
        {
            value = text.Length > capacity ? text.Substring(0, capacity) : text;
            InputChangeHandlerWrapper.RunAll(OnSerialChange);
        }
    }

    public class DigitalOutput
    {
        private readonly SplusObject owner;
        private ushort value;

        public DigitalOutput(uint number, SplusObject owner) => this.owner = owner;

        public ushort Value
        {
            get => value;
            set
            {
                if (this.value == value)
                    return;
                this.value = value;
                owner.Changed(this, value.ToString());
            }
        }
    }

    public class AnalogOutput : DigitalOutput
    {
        public AnalogOutput(uint number, SplusObject owner) : base(number, owner)
        {
        }
    }

    public class StringOutput
    {
        private readonly SplusObject owner;

        public StringOutput(uint number, SplusObject owner) => this.owner = owner;

        public string Value { get; private set; } = "";

        public void UpdateValue(CrestronString text)
        {
            Value = text.ToString();
            owner.Changed(this, Value);
        }
    }

    public class UShortParameter
    {
        public UShortParameter(uint number, SplusObject owner)
        {
        }

        public ushort Value { get; set; }
    }

    public class StringParameter
    {
        public StringParameter(uint number, SplusObject owner)
        {
        }

        public string Value { get; set; } = "";

        public SimplSharpString ToSimplSharpString() => Value;
    }
}
