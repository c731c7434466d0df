// Stands in for Java.Lang.Object, the base of every Java-side object in .NET for Android.
using System;
using System.Threading;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        static long lastHandle;

        public Object()
        {
            Handle = new IntPtr(Interlocked.Increment(ref lastHandle));
        }

        /// <summary>
        /// The handle and ownership are ignored and a fresh counter value is taken, whereas .NET
        /// for Android wraps the given JNI reference.
        /// </summary>
        protected Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : this()
        {
        }

        /// <summary>A number unique to this object (no Java peer exists).</summary>
        public IntPtr Handle { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Does nothing here; in .NET for Android, disposing releases the Java peer's reference.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public static implicit operator Object(string s) => s == null ? null : new String(s);
    }

    /// <summary>Stands in for java.lang.CharSequence.</summary>
    public interface ICharSequence
    {
        int Length();

        char CharAt(int index);
    }

    /// <summary>Stands in for java.lang.String: wraps a .NET string.</summary>
    public sealed class String : Object, ICharSequence
    {
        readonly string value;

        public String(string value)
        {
            this.value = value ?? "";
        }

        public int Length() => value.Length;

        public char CharAt(int index) => value[index];

        public override string ToString() => value;

        public override bool Equals(object obj) => obj is String other && other.value == value;

        public override int GetHashCode() => value.GetHashCode();
    }

    /// <summary>Stands in for java.lang.Boolean.</summary>
    public sealed class Boolean : Object
    {
        public Boolean(bool value)
        {
            Value = value;
        }

        public bool Value { get; }

        public bool BooleanValue() => Value;

        public override string ToString() => Value ? "true" : "false";
    }

    /// <summary>Stands in for java.lang.Integer.</summary>
    public sealed class Integer : Object
    {
        public Integer(int value)
        {
            Value = value;
        }

        public int Value { get; }

        public int IntValue() => Value;

        public override string ToString() => Value.ToString();
    }

    /// <summary>Stands in for java.lang.Runnable.</summary>
    public interface IRunnable
    {
        void Run();
    }

    /// <summary>Stands in for Java.Lang.Runnable: a runnable wrapping a .NET action.</summary>
    public class Runnable : Object, IRunnable
    {
        readonly Action action;

        public Runnable(Action handler)
        {
            action = handler;
        }

        public virtual void Run() => action?.Invoke();
    }

    /// <summary>Stands in for java.lang.Throwable as .NET for Android maps it (an exception).</summary>
    public class Throwable : System.Exception
    {
        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }

        public Throwable(string message, System.Exception inner) : base(message, inner)
        {
        }
    }

    public class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException()
        {
        }

        public RuntimeException(string message) : base(message)
        {
        }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException()
        {
        }

        public IllegalStateException(string message) : base(message)
        {
        }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException()
        {
        }

        public IllegalArgumentException(string message) : base(message)
        {
        }
    }
}
