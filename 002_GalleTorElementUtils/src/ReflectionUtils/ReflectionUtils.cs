using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace GalleTor.ElementUtils.ReflectionUtils
{
    /// <summary>
    /// Copies objects field by field and searches property graphs, all through reflection.
    /// </summary>
    public static class ReflectionUtils
    {
        /// <summary> Creates a deep copy of an object.  Ignores methods (but copies delegates) as well as BindingFlags.Static fields. Includes private fields.
        /// <para> Be wary of infinite loops.  Avoid circular references.  Watch out. </para>
        /// </summary>
        /// <typeparam name="T">Requires a "t = new T();" signature.</typeparam>
        /// <param name="t">Object to clone.</param>
        /// <returns>A new, cloned object that is identical to the input object.</returns>
        public static T CloneObject<T>(T cloneThisObject) where T : new()
        {
            // Fields come from typeof(T), the static type. Fields added by a runtime subclass are
            // not copied, and GetFields does not return private fields declared on base classes.
            // Reference-type fields are copied as references, so the result shares those objects
            // with the source.
            T result = new T();
            try
            {
                //get all instance fields, public and private
                FieldInfo[] allFieldsWithinClass = typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

                foreach (FieldInfo fi in allFieldsWithinClass)
                {
                    fi.SetValue(result, fi.GetValue(cloneThisObject));
                }
            }
            catch
            {
                // On failure the source instance itself is returned, not a copy, and the caller
                // cannot tell which one it got.
                result = cloneThisObject;
            }
            return result;
        }

        /// <summary>
        /// Copies into an existing instance. If a field throws, the fields copied before it keep
        /// their new values and the rest keep their old ones.
        /// </summary>
        public static void CloneObject<T>(T copyToThis, T cloneThisObject) where T : new()
        {
            try
            {
                //get all instance fields, public and private
                FieldInfo[] allFieldsWithinClass = typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

                foreach (FieldInfo fi in allFieldsWithinClass)
                {
                    fi.SetValue(copyToThis, fi.GetValue(cloneThisObject));
                }
            }
            catch
            {
                copyToThis = cloneThisObject;
            }
        }


        /// <summary>
        /// Reads the fields of TBase and writes them onto derivedClass. Fields declared only on
        /// TDerived are left untouched. Exceptions propagate to the caller.
        /// </summary>
        public static void CopyBaseClassValuesToDerivedClass<TBase, TDerived>(TBase baseClass, TDerived derivedClass) where TDerived : TBase
        {
            //get all instance fields, public and private
            FieldInfo[] allFieldsWithinClass = typeof(TBase).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

            foreach (FieldInfo fi in allFieldsWithinClass)
            {
                fi.SetValue(derivedClass, fi.GetValue(baseClass));
            }
        }

        /// <summary>
        /// This method has no type constraint, and each field is tried on its own. A field the
        /// target cannot take is skipped while the other fields are still copied.
        /// </summary>
        public static void CopyBaseClassValues<TBase, TDerived>(TBase baseClass, TDerived derivedClass)
        {
            try
            {
                //get all instance fields, public and private
                FieldInfo[] allFieldsWithinClass = typeof(TBase).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

                foreach (FieldInfo fi in allFieldsWithinClass)
                {
                    try
                    {
                        fi.SetValue(derivedClass, fi.GetValue(baseClass));
                    }
                    catch { }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Creates a new List containing Objects of the specified type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static List<T> FindPropertiesOfType<T>(object obj) where T : class
        {
            // Returns an empty list, not null, if the search throws.
            try
            {
                ReflectionUtilsGeneric<T> reflectionUtils = new ReflectionUtilsGeneric<T>();
                reflectionUtils.FindProperties(obj);
                return reflectionUtils._found;
            }
            catch
            { }
            return new List<T>();
        }
    }

    public class ReflectionUtilsGeneric<T> where T : class
    {
        public List<T> _found = new List<T>();

        private readonly HashSet<object> _visited = new HashSet<object>(new ReferenceComparer());

        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y) { return ReferenceEquals(x, y); }
            public int GetHashCode(object obj) { return RuntimeHelpers.GetHashCode(obj); }
        }

        /// <summary>
        /// Creates a new List containing Objects of the specified type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static List<T> FindPropertiesOfType<T>(object obj) where T : class
        {
            try
            {
                ReflectionUtilsGeneric<T> reflectionUtils = new ReflectionUtilsGeneric<T>();
                reflectionUtils.FindProperties(obj);
                return reflectionUtils._found;
            }
            catch
            { } 
            return new List<T>();
        }

        public void FindProperties(object obj)
        {
            // Walks public instance properties depth first and collects every object that is a T,
            // including obj itself.
            if (obj == null || !_visited.Add(obj)) return;

            if (obj is T && !_found.Exists(f => ReferenceEquals(f, obj)))
            {
                _found.Add(obj as T);
            }

            Type type = obj.GetType();

            PropertyInfo[] properties = type.GetProperties();
            foreach (PropertyInfo property in properties)
            {
                try
                {
                    // Primitives and strings are never walked into.
                    if (property.PropertyType.IsPrimitive || property.PropertyType == typeof(string)) continue;

                    // Indexed properties throw here because no index is passed. The catch below
                    // skips them, as it skips any getter that throws.
                    var value = property.GetValue(obj, null);
                    if (value != null)
                    {
                        var enumerable = value as System.Collections.IList;
                        // Values that are IList are searched item by item, and the list object
                        // itself is not walked further.
                        if (enumerable != null)
                        {
                            foreach (var child in enumerable)
                            {
                                FindProperties(child);
                            }
                            continue;
                        }
                        if (property.PropertyType == typeof(T))
                        {
                            _found.Add(value as T);
                        }
                        FindProperties(value);
                    }
                }
                catch { }
            }
        }
    }
}
