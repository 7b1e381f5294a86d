/*
 * Converts generic lists to and from byte arrays with BinaryFormatter. ListToBinary serializes a
 * whole list, and BinaryToList reads bytes back as a List<T> and appends its items to a list the
 * caller supplies. While reading, every type named in the stream goes through ListTypeBinder, and
 * any type that binder rejects stops the read. BinaryToListShortToInt reads a serialized
 * List<short> and widens each item to int.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;

namespace GameRules
{
    public class BinaryTools
    {
        public static byte[] ListToBinary<T>(List<T> ListToByte)
        {
            MemoryStream mst = new MemoryStream();
            BinaryFormatter formater = new BinaryFormatter();
            formater.Serialize(mst, ListToByte);
            byte[] dataB = mst.GetBuffer();
            return dataB;
        }

        /// <summary>
        /// Items are appended, so anything already in ListToFill stays. If the stream holds
        /// something other than a List&lt;T&gt;, the cast throws.
        /// </summary>
        public static void BinaryToList<T>(List<T> ListToFill, byte[] binaryUnit)
        {
            MemoryStream mst = new MemoryStream(binaryUnit);
            BinaryFormatter formater = new BinaryFormatter();
            // The binder is built from T, so types from T's own assembly are accepted alongside
            // the built-in kinds.
            formater.Binder = new ListTypeBinder(typeof(T));
            List<T> tabDeToto = new List<T>();
            tabDeToto = (List<T>)(formater.Deserialize(mst));
            foreach (T target in tabDeToto) ListToFill.Add(target);
        }
        public static void BinaryToListShortToInt(List<int> ListToFill, byte[] binaryUnit)
        {
            List<short> tabDeToto = new List<short>();
            BinaryToList<short>(tabDeToto, binaryUnit);
            // Widening keeps the value: a short of -5 becomes the int -5.
            foreach (short target in tabDeToto) ListToFill.Add((int)target);
        }

        /// <summary>
        /// Only lets the formatter create list content types: primitives, enums, strings,
        /// generic collections of those and types of the element type's own assembly.
        /// </summary>
        private sealed class ListTypeBinder : SerializationBinder
        {
            private readonly Assembly m_allowedAssembly;

            public ListTypeBinder(Type elementType)
            {
                m_allowedAssembly = elementType.Assembly;
            }

            public override Type BindToType(string assemblyName, string typeName)
            {
                // With throwOnError false, an unresolvable name gives null, which is then rejected
                // like a disallowed type.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowed(type))
                    throw new SerializationException("Type not allowed : " + typeName);
                return type;
            }

            private bool IsAllowed(Type type)
            {
                // Arrays are judged by their element type, recursively, so int[][] reduces to int.
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime))
                    return true;
                // List<short> passes because short is primitive. Dictionary<string, object> fails
                // because object matches no rule.
                if (type.IsGenericType && type.Namespace == "System.Collections.Generic" && type.Assembly == typeof(object).Assembly)
                    return type.GetGenericArguments().All(IsAllowed);
                // When T is a core type such as short, the core library is excluded here, so only
                // the rules above apply.
                return type.Assembly == m_allowedAssembly && m_allowedAssembly != typeof(object).Assembly;
            }
        }
    }
}
