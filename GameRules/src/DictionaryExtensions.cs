/*
 * Typed get and upsert helpers for two parameter dictionaries, one keyed by ParamType and one by
 * ParamExcelType, and both pairs behave the same way. The getters fail on an absent key instead of
 * returning a default, so a value has to be set before it is read.
 */
using System;
using System.Collections.Generic;

using GameRules.IA;

namespace GameRules
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// The stored object is cast to T, so a value stored as a boxed int and read as float
        /// throws InvalidCastException. A missing key throws a plain Exception that names the key.
        /// </summary>
        public static T GetParameter<T>(this Dictionary<ParamType, object> dictionaryInstance, ParamType keyName)
        {
            if (dictionaryInstance.ContainsKey(keyName))
            {
                return (T)dictionaryInstance[keyName];
            }
            else
            {
                throw new Exception("Dictionary Error, could not find parameter with key : " + keyName);
            }
        }

        /// <summary>
        /// Overwrites an existing entry or adds a new one, so a key that is already present causes
        /// no error. The type argument has no effect on what is stored.
        /// </summary>
        public static void SetParameter<T>(this Dictionary<ParamType, object> dictionaryInstance, ParamType keyName,object value)
        {
            if (dictionaryInstance.ContainsKey(keyName))
            {
                dictionaryInstance[keyName] = value;
            }
            else
            {
                dictionaryInstance.Add(keyName, value);
            } 
        }

        public static T GetExcelParameter<T>(this Dictionary<ParamExcelType, object> dictionaryInstance, ParamExcelType keyName)
        {
            if (dictionaryInstance.ContainsKey(keyName))
            {
                return (T)dictionaryInstance[keyName];
            }
            else
            {
                throw new Exception("Dictionary Error, could not find parameter with key : " + keyName);
            }
        }

        public static void SetExcelParameter<T>(this Dictionary<ParamExcelType, object> dictionaryInstance, ParamExcelType keyName, object value)
        {
            if (dictionaryInstance.ContainsKey(keyName))
            {
                dictionaryInstance[keyName] = value;
            }
            else
            {
                dictionaryInstance.Add(keyName, value);
            }
        }
    }
}
