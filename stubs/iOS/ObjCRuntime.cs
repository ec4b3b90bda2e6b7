// Stand-in for iOS (ObjCRuntime): the handles and selectors of the .NET iOS API that the project calls.
using System;
using System.Threading;

namespace ObjCRuntime
{
	public readonly struct NativeHandle : IEquatable<NativeHandle>
	{
		static long last;

		readonly IntPtr handle;

		public NativeHandle(IntPtr handle) { this.handle = handle; }

		public static NativeHandle Zero => default;

		internal static NativeHandle Next() => new NativeHandle(new IntPtr(Interlocked.Increment(ref last)));

		public static implicit operator NativeHandle(IntPtr value) => new NativeHandle(value);

		public static bool operator ==(NativeHandle left, NativeHandle right) => left.handle == right.handle;

		public static bool operator !=(NativeHandle left, NativeHandle right) => left.handle != right.handle;

		public bool Equals(NativeHandle other) => handle == other.handle;

		public override bool Equals(object obj) => obj is NativeHandle other && Equals(other);

		public override int GetHashCode() => handle.GetHashCode();
	}

	public interface INativeObject
	{
		NativeHandle Handle { get; }
	}

	/// <summary>
	/// Keeps only the name; unlike ObjCRuntime's Selector, it registers nothing with the
	/// Objective-C runtime and has no Handle.
	/// </summary>
	public class Selector
	{
		public Selector(string name) { Name = name; }

		public string Name { get; }
	}
}
