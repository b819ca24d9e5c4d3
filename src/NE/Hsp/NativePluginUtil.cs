/*
 * Packs C# values into one string for the native bridge and reads them back. Every value ends with
 * "$". A string is written as its length, "$", the text and "$", so the text itself may contain
 * "$". Lists and dictionaries start with their element count. The readers take a ref string and
 * cut each value off its front, so values must be read in the order they were written.
 */
using System;
using System.Collections.Generic;

namespace NE.Hsp
{
	public class NativePluginUtil
	{	
		public class StringBuilder
		{
			private const string DELIMETER = "$";
			private const string STRING_TRUE = "true";
			private const string STRING_FALSE = "false";

			/// <summary>
			/// Reads the number before the first "$" and removes it together with that "$". A null
			/// source or a missing "$" returns -1, the same value a stored -1 would give. int.Parse
			/// throws on text that is not a number.
			/// </summary>
			public static int GetIntValue(ref string source)
			{
				if (source == null)
				{
					return -1;
				}
				else
				{
					int delimeterIndex = source.IndexOf(DELIMETER);
					if (delimeterIndex == -1)
					{
						return -1;
					}
					else
					{
						int value = int.Parse(source.Substring(0, delimeterIndex));
						source = source.Remove(0, delimeterIndex+1);
						return value;
					}
				}
			}
			
			/// <summary>
			/// Same consuming read as GetIntValue, parsed as long.
			/// </summary>
			public static long GetLongValue(ref string source)
			{
				if (source == null)
				{
					return -1;
				}
				else
				{
					int delimeterIndex = source.IndexOf(DELIMETER);
					if (delimeterIndex == -1)
					{
						return -1;
					}
					else
					{
						long value = long.Parse(source.Substring(0, delimeterIndex));
						source = source.Remove(0, delimeterIndex+1);
						return value;
					}
				}
			}
			
			/// <summary>
			/// Same consuming read as GetIntValue, parsed as double.
			/// </summary>
			public static double GetDoubleValue(ref string source)
			{
				if (source == null)
				{
					return -1;
				}
				else
				{
					int delimeterIndex = source.IndexOf(DELIMETER);
					if (delimeterIndex == -1)
					{
						return -1;
					}
					else
					{
						double value = double.Parse(source.Substring(0, delimeterIndex));
						source = source.Remove(0, delimeterIndex+1);
						return value;
					}
				}
			}
			
			/// <summary>
			/// Only the exact text "true" reads as true. "True" or any other text reads as false
			/// and is still consumed.
			/// </summary>
			public static bool GetBoolValue(ref string source)
			{
				if (source == null)
				{
					return false;
				}
				else
				{
					int delimeterIndex = source.IndexOf(DELIMETER);
					if (delimeterIndex == -1)
					{
						return false;
					}
					else
					{
						bool value = source.Substring(0, delimeterIndex) == STRING_TRUE ? true : false;
						source = source.Remove(0, delimeterIndex+1);
						return value;
					}
				}
			}
			
			/// <summary>
			/// Trace: from "4$ab$c$true$" it reads length 4, removes "4$", takes "ab$c", then
			/// removes 5 characters (the text plus its "$"), leaving "true$".
			/// </summary>
			public static string GetStringValue(ref string source)
			{
				if (source == null)
				{
					return null;
				}
				else
				{
					int delimeterIndex = source.IndexOf(DELIMETER);
					if (delimeterIndex == -1)
					{
						return null;
					}
					else
					{
						int length = int.Parse(source.Substring(0, delimeterIndex));
						source = source.Remove(0, delimeterIndex+1);
						string value = source.Substring(0, length);
						source = source.Remove(0, length+1);
						return value;
					}
				}
			}
			
			public static void AddIntValue(ref string source, int value)
			{
				source += value + DELIMETER;
			}
			
			public static void AddLongValue(ref string source, long value)
			{
				source += value + DELIMETER;
			}
			
			public static void AddDoubleValue(ref string source, double value)
			{
				source += value + DELIMETER;
			}
			
			public static void AddBoolValue(ref string source, bool value)
			{
				if (value == true)
				{
					source += STRING_TRUE + DELIMETER;
				}
				else
				{
					source += STRING_FALSE + DELIMETER;
				}
			}
			
			/// <summary>
			/// value must not be null, because its Length is read first.
			/// </summary>
			public static void AddStringValue(ref string source, string value)
			{
				source += value.Length + DELIMETER;
				source += value + DELIMETER;
			}

			/// <summary>
			/// Generic form used for list items and dictionary entries. It writes bool, int,
			/// double, long and string exactly as the typed Add methods do, and appends nothing for
			/// any other T.
			/// </summary>
			public static void AddValue<T>(ref string source, T value)
			{
				Type type = typeof(T);
				
				if (type == typeof(bool))
				{
					if ((bool)(object)value == true)
					{
						source += STRING_TRUE + DELIMETER;
					}
					else
					{
						source += STRING_FALSE + DELIMETER;
					}
				}
				else if (type == typeof(int) || type == typeof(double) || type == typeof(long))
				{
					source += value + DELIMETER;
				}
				else if (type == typeof(string))
				{
					source += ((string)(object)value).Length + DELIMETER;
					source += value + DELIMETER;
				}
			}
			
			/// <summary>
			/// Example: {"a": "b"} becomes "1$1$a$1$b$", that is, the count followed by each key
			/// and then its value, in the dictionary's enumeration order.
			/// </summary>
			public static void AddDictionary<TKey, TValue>(ref string source, Dictionary<TKey, TValue> dic)
			{
				source += dic.Count + DELIMETER;
				
				foreach (KeyValuePair<TKey, TValue> pair in dic)
				{
					AddValue<TKey>(ref source, pair.Key);
					AddValue<TValue>(ref source, pair.Value);
				}
			}

			public static void AddList<T>(ref string source, List<T> list)
			{
				source += list.Count + DELIMETER;
				
				foreach (T t in list)
				{
					AddValue<T>(ref source, t);
				}
			}
			
			/// <summary>
			/// Types are tested in this order and each item goes through at most one branch. Null
			/// items and unlisted types, such as float or List&lt;bool&gt;, add nothing. No
			/// arguments give an empty string.
			/// </summary>
			public static string MakeMessage(params object[] args)
			{
				string source = string.Empty;

				foreach (object item in args)
				{
					if (item is int)
					{
						AddIntValue(ref source, (int)item);
					}
					else if (item is long)
					{
						AddLongValue(ref source, (long)item);
					}
					else if (item is double)
					{
						AddDoubleValue(ref source, (double)item);
					}
					else if (item is bool)
					{
						AddBoolValue(ref source, (bool)item);
					}
					else if (item is Dictionary<string, string>)
					{
						AddDictionary<string, string>(ref source, (Dictionary<string, string>)item);
					}
					else if (item is List<string>)
					{
						AddList<string>(ref source, (List<string>)item);
					}
					else if (item is List<long>)
					{
						AddList<long>(ref source, (List<long>)item);
					}
					else if (item is List<int>)
					{
						AddList<int>(ref source, (List<int>)item);
					}
					else if (item is string)
					{
						AddStringValue(ref source, (string)item);
					}

				}
					
				return source;
			}

		}

		/// <summary>
		/// Returns data unchanged.
		/// </summary>
		public static string GetSystemString(string data)
		{
			return data;
		}
	}
}
