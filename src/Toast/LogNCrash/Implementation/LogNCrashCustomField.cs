/*
 * Keeps a process-wide table of custom key/value fields and renders it as a string of quoted
 * JSON-style pairs. Keys listed in strSystemKeyword are refused on add and remove. The table is
 * static and only Instance and _getFieldValue create it. The other methods use it as it is, so one
 * of those two must run first.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace Toast.LogNCrash.Implementation
{
	/// <summary>
	/// Log Ncrash custom field.
	/// </summary>
	public class LogNCrashCustomField
	{

        private static Hashtable tbCustomField;
        private string[] strSystemKeyword = {	"body", "host" , "projectName",  "projectVersion" ,
                                                "Platform" , "DeviceModel" , "NetworkType" , "NeloSDK" , "logLevel",
                                                "ExceptionType" , "Location" , "DmpData" , "SessionID" ,
                                                "CountryCode" , "Locale"              	};
        
        private static readonly LogNCrashCustomField instance = new LogNCrashCustomField();

        public static LogNCrashCustomField Instance
        {
            get
            {
                if (LogNCrashCustomField.tbCustomField == null)
                {
                    LogNCrashCustomField.tbCustomField = new Hashtable();
                }
                return instance;
            }
        }

        public string _getCustomFieldResult(){
			string strResult = string.Empty;

			// Each entry appends ,"key":"value", so fields a=1 and b=2 give ,"a":"1","b":"2" in
			// the Hashtable's own enumeration order; an empty table gives an empty string.
			foreach( string key in tbCustomField.Keys){
				strResult += ",\"" + key + "\":\"" + tbCustomField[key] + "\"";
		}

			return strResult;
		}

		/// <summary>
		/// Gets the field count.
		/// </summary>
		/// <returns><c>int</c>.</returns>
		public int _getFieldCount(){
			return tbCustomField.Count;
		}

		/// <summary>
		/// Gets the field value.
		/// </summary>
		/// <returns>The field value.</returns>
		/// <param name="key">Key.</param>
		public string _getFieldValue(string key){
            if (LogNCrashCustomField.tbCustomField == null)
            {
                LogNCrashCustomField.tbCustomField = new Hashtable();
            }

            // A missing key yields an empty string rather than null.
            if (!LogNCrashCustomField.tbCustomField.ContainsKey(key))
            {
                return string.Empty;
            }
            else
            {
                return LogNCrashCustomField.tbCustomField[key].ToString();
            }
		}


		/// <summary>
		/// Adds the field.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		public void _addField(string key , string value ){

			// Null or empty keys are dropped without a message; the other keys are matched against
			// the reserved names case-sensitively.
			if ( key == null || key == string.Empty )
				return;

			for ( int i = 0 ;  i < strSystemKeyword.Length ; i ++ ){
				if (  key.Equals( strSystemKeyword[i] ) ) {
					Debug.Log ("Invalid key : '" + key + "'. already used in LogNCrash." );
					return;
				}
			}

            // Adding an existing key overwrites its value instead of throwing.
            if (!LogNCrashCustomField.tbCustomField.ContainsKey(key))
            {
                LogNCrashCustomField.tbCustomField.Add(key, value);
            }
            else
            {
                LogNCrashCustomField.tbCustomField[key] = value;
            }
            
		}


		/// <summary>
		/// Removes the field.
		/// </summary>
		/// <param name="key">Key.</param>
		public void _removeField( string key )
		{
			// Reserved names are rejected here too, so they can never be removed; removing an
			// absent key does nothing.
			for ( int i = 0 ;  i < strSystemKeyword.Length ; i ++ ){
				if (  key == strSystemKeyword[i] ) {
					Debug.Log ("Invalid key : '" + key + "'. already used in LogNCrash." );
					return;
				}
			}

            LogNCrashCustomField.tbCustomField.Remove(key);
		}

		/// <summary>
		/// Removes all.
		/// </summary>
		public void _removeAll()
		{
			tbCustomField.Clear();
		}
	}
}
