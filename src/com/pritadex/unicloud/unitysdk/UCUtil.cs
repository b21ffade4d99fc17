/*
 * Converts string-to-string dictionaries either into a Java HashMap through AndroidJavaObject or
 * into a JSON string, returning null for a null dictionary in both cases.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;
using System.Security.Cryptography;

using MiniJSON;

using UnityEngine;

namespace com.pritadex.unicloud.unitysdk
{
    public class UCUtil
    {
        public enum Environment
        {
            Sandbox = 0,
            Production = 1,
        }

        public enum LogLevel
        {
            Verbose = 1,
            Debug = 2,
            Info = 3,
            Warn = 4,
            Error = 5,
            Assert = 6
        }

        public UCUtil()
        {
        }

        public static AndroidJavaObject ConvertDictionaryToJava(Dictionary<string, string> dictionary)
        {
            if (dictionary == null) return null;

            // The Java map's initial capacity is the entry count; because null values are skipped
            // below, the map can end up with fewer entries.
            AndroidJavaObject javaMap = new AndroidJavaObject("java.util.HashMap", dictionary.Count);

            foreach (KeyValuePair<string, string> p in dictionary)
            {
                //因為有時傳遞dictionary的值會產生null值，為避免crash所以作此保護動作
                if (p.Value != null)
                {
                    // put returns the key's previous value, which is read here as a string and
                    // discarded.
                    javaMap.Call<string>("put", p.Key, p.Value);
                }
            }
            return javaMap;
        }

        public static string ConvertDictionaryToJSON(Dictionary<string, string> dictionary)
        {
            if (dictionary == null) return null;
            // Unlike the Java conversion, entries with null values are kept in the JSON output.
            return Json.Serialize(dictionary);
        }
    }
}
