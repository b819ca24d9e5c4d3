// Stand-in for CodeStage Anti-Cheat Toolkit (ObscuredInt, ObscuredFloat): no obscuring, the structs hold the plain value and behave as int / float.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>
	{
		private int value;

		public ObscuredInt(int value) { this.value = value; }

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.value; }

		public static ObscuredInt operator ++(ObscuredInt x) { return new ObscuredInt(x.value + 1); }
		public static ObscuredInt operator --(ObscuredInt x) { return new ObscuredInt(x.value - 1); }

		public bool Equals(ObscuredInt other) { return value == other.value; }
		public int CompareTo(ObscuredInt other) { return value.CompareTo(other.value); }
		public override bool Equals(object obj)
		{
			if (obj is ObscuredInt o) return value == o.value;
			if (obj is int i) return value == i;
			return false;
		}
		public override int GetHashCode() { return value.GetHashCode(); }
		public override string ToString() { return value.ToString(); }
		public string ToString(string format) { return value.ToString(format); }
	}

	[Serializable]
	public struct ObscuredFloat : IEquatable<ObscuredFloat>, IComparable<ObscuredFloat>
	{
		private float value;

		public ObscuredFloat(float value) { this.value = value; }

		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
		public static implicit operator float(ObscuredFloat value) { return value.value; }

		public static ObscuredFloat operator ++(ObscuredFloat x) { return new ObscuredFloat(x.value + 1f); }
		public static ObscuredFloat operator --(ObscuredFloat x) { return new ObscuredFloat(x.value - 1f); }

		public bool Equals(ObscuredFloat other) { return value.Equals(other.value); }
		public int CompareTo(ObscuredFloat other) { return value.CompareTo(other.value); }
		public override bool Equals(object obj)
		{
			if (obj is ObscuredFloat o) return value.Equals(o.value);
			if (obj is float f) return value.Equals(f);
			return false;
		}
		public override int GetHashCode() { return value.GetHashCode(); }
		public override string ToString() { return value.ToString(); }
		public string ToString(string format) { return value.ToString(format); }
	}
}
