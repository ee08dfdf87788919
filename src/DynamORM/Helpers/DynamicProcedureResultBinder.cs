/*
 * Binds the outputs of a stored procedure call onto a result type that a parameter object declares
 * through the generic IProcedureParameters<> interface. Result sets from a data reader go into
 * public writable members marked with ProcedureResultAttribute. Those members are visited in
 * ResultIndex order, and the reader moves forward with NextResult between them. A type with no
 * such members can instead implement IProcedureResultReader and consume the reader itself. Output
 * and return values are gathered with the main result into a dictionary and mapped through the
 * cached mapper. A member whose attribute has a negative ResultIndex then receives the main
 * result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using DynamORM.Mapper;
using DynamORM.Objects;

namespace DynamORM.Helpers
{
    internal static class DynamicProcedureResultBinder
    {
        internal static bool IsProcedureContract(object item)
            => item is IProcedureParameters;

        /// <summary>
        /// Scans the item's interfaces for a closed IProcedureParameters&lt;T&gt; and returns its T
        /// from the first match. Both a null item and an item without that interface yield null.
        /// </summary>
        internal static Type GetDeclaredResultType(object item)
        {
            if (item == null)
                return null;

            var resultInterface = item.GetType().GetInterfaces()
                .FirstOrDefault(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IProcedureParameters<>));

            return resultInterface == null ? null : resultInterface.GetGenericArguments()[0];
        }

        /// <summary>
        /// Has the same meaning as CanReadResults. A declared result binding exists exactly when
        /// results can be read into the type.
        /// </summary>
        internal static bool HasDeclaredResultBinding(Type resultType)
            => CanReadResults(resultType);

        /// <summary>
        /// Members bound only to the main result have a negative index and are left out of
        /// GetResultMemberBindings. A type whose only attribute is on such a member therefore
        /// counts as unreadable unless it implements IProcedureResultReader.
        /// </summary>
        internal static bool CanReadResults(Type resultType)
            => resultType != null && (typeof(IProcedureResultReader).IsAssignableFrom(resultType)
                || GetResultMemberBindings(resultType).Count > 0);

        /// <summary>
        /// Prefers the cached mapper's Creator and falls back to the parameterless constructor
        /// through Activator when no mapper exists. A null type gives null.
        /// </summary>
        internal static object CreateDeclaredResult(Type resultType)
        {
            if (resultType == null)
                return null;

            var map = DynamicMapperCache.GetMapper(resultType);
            return map == null ? Activator.CreateInstance(resultType) : map.Creator();
        }

        /// <summary>
        /// Attributed members win over the reader interface: if a type has both, ReadResults is
        /// never called. The cast in the else branch relies on CanReadResults having passed with
        /// zero bindings, which leaves IProcedureResultReader as the only way it could have
        /// succeeded.
        /// </summary>
        internal static object ReadDeclaredResult(Type resultType, IDataReader reader)
        {
            if (!CanReadResults(resultType))
                throw new InvalidOperationException(string.Format(
                    "Type '{0}' does not declare a supported procedure result binding.",
                    resultType == null ? "<null>" : resultType.FullName));

            var result = CreateDeclaredResult(resultType);
            var bindings = GetResultMemberBindings(resultType);

            if (bindings.Count > 0)
                BindResultMembers(result, reader, bindings);
            else
                ((IProcedureResultReader)result).ReadResults(reader);

            return result;
        }

        /// <summary>
        /// Without a result type, returns the existing object or the return values as a dynamic
        /// object. Otherwise DBNull is turned into null and the main result goes into the payload
        /// first, so a return value with the same key overwrites it. For example, mainResultName
        /// "ret" with mainResult 5 and returnValues {"ret": DBNull} ends with ret = null.
        /// </summary>
        internal static object BindPayload(Type resultType, string mainResultName, object mainResult, IDictionary<string, object> returnValues, object existing = null)
        {
            if (resultType == null)
                return existing ?? returnValues.ToDynamic();

            Dictionary<string, object> payload = new Dictionary<string, object>();

            if (mainResultName != null)
                payload[mainResultName] = mainResult == DBNull.Value ? null : mainResult;

            if (returnValues != null)
                foreach (var kvp in returnValues)
                    payload[kvp.Key] = kvp.Value == DBNull.Value ? null : kvp.Value;

            var map = DynamicMapperCache.GetMapper(resultType);
            var target = existing;

            // A mapper fills the existing instance when given, otherwise a new one. Without a
            // mapper, an existing object is returned untouched and otherwise the payload
            // dictionary becomes a dynamic object.
            if (map != null)
                target = map.Map(payload.ToDynamic(), existing ?? map.Creator());
            else if (target == null)
                target = payload.ToDynamic();

            // The type check skips the dynamic fallback, because main-result members can only be
            // set on an actual instance of the result type.
            if (target != null && resultType.IsInstanceOfType(target))
                BindMainResultMembers(target, mainResult);

            return target;
        }

        /// <summary>
        /// Collects public instance properties that are writable and are not indexers, plus public
        /// fields that are neither readonly nor const, keeping only those with the attribute and a
        /// non-negative index. They are sorted by ResultIndex, with ties broken by metadata token.
        /// For example, indexes 2, 0, 1 come back as 0, 1, 2. Duplicate indexes survive here and
        /// are rejected later by ValidateBindings.
        /// </summary>
        private static IList<ResultMemberBinding> GetResultMemberBindings(Type resultType)
        {
            var properties = resultType.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(x => x.CanWrite && x.GetIndexParameters().Length == 0)
                .Select(x => new ResultMemberBinding
                {
                    Member = x,
                    MemberType = x.PropertyType,
                    SortOrder = x.MetadataToken,
                    Attribute = x.GetCustomAttributes(typeof(ProcedureResultAttribute), true)
                        .Cast<ProcedureResultAttribute>().FirstOrDefault()
                });

            var fields = resultType.GetFields(BindingFlags.Instance | BindingFlags.Public)
                .Where(x => !x.IsInitOnly && !x.IsLiteral)
                .Select(x => new ResultMemberBinding
                {
                    Member = x,
                    MemberType = x.FieldType,
                    SortOrder = x.MetadataToken,
                    Attribute = x.GetCustomAttributes(typeof(ProcedureResultAttribute), true)
                        .Cast<ProcedureResultAttribute>().FirstOrDefault()
                });

            return (from x in properties.Concat(fields)
                    where x.Attribute != null
                    where !IsMainResultBinding(x.Attribute)
                    orderby x.Attribute.ResultIndex, x.SortOrder
                    select x).ToList();
        }

        /// <summary>
        /// Uses the same member discovery as GetResultMemberBindings but keeps only negative-index
        /// members, which bind to the procedure's main result. BindMainResultMembers allows at most
        /// one of them.
        /// </summary>
        private static IList<ResultMemberBinding> GetMainResultBindings(Type resultType)
        {
            var properties = resultType.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(x => x.CanWrite && x.GetIndexParameters().Length == 0)
                .Select(x => new ResultMemberBinding
                {
                    Member = x,
                    MemberType = x.PropertyType,
                    SortOrder = x.MetadataToken,
                    Attribute = x.GetCustomAttributes(typeof(ProcedureResultAttribute), true)
                        .Cast<ProcedureResultAttribute>().FirstOrDefault()
                });

            var fields = resultType.GetFields(BindingFlags.Instance | BindingFlags.Public)
                .Where(x => !x.IsInitOnly && !x.IsLiteral)
                .Select(x => new ResultMemberBinding
                {
                    Member = x,
                    MemberType = x.FieldType,
                    SortOrder = x.MetadataToken,
                    Attribute = x.GetCustomAttributes(typeof(ProcedureResultAttribute), true)
                        .Cast<ProcedureResultAttribute>().FirstOrDefault()
                });

            return (from x in properties.Concat(fields)
                    where x.Attribute != null
                    where IsMainResultBinding(x.Attribute)
                    orderby x.SortOrder
                    select x).ToList();
        }

        /// <summary>
        /// The reader starts on result set 0, and currentResult tracks which set it is on. For each
        /// binding the reader is moved forward until it reaches that binding's index. With bindings
        /// at indexes 0 and 2: set 0 is read and the reader advances to 1, then the while loop
        /// advances it to 2 for the second binding.
        /// </summary>
        private static void BindResultMembers(object instance, IDataReader reader, IList<ResultMemberBinding> bindings)
        {
            ValidateBindings(instance.GetType(), bindings);

            int currentResult = 0;
            bool hasNext = true;

            for (int i = 0; i < bindings.Count; i++)
            {
                ResultMemberBinding binding = bindings[i];

                while (hasNext && currentResult < binding.Attribute.ResultIndex)
                {
                    hasNext = reader.NextResult();
                    currentResult++;
                }

                // Once NextResult reports no more sets, binding stops. Members whose result sets
                // never arrived keep the values they were created with.
                if (!hasNext || currentResult != binding.Attribute.ResultIndex)
                    break;

                object value = ReadResultValue(binding.MemberType, binding.Attribute, reader);
                binding.SetValue(instance, value);

                // Advances only when another binding follows, so the reader is left positioned on
                // the last set it bound.
                if (i + 1 < bindings.Count)
                {
                    hasNext = reader.NextResult();
                    currentResult++;
                }
            }
        }

        /// <summary>
        /// Throws for the first ResultIndex shared by two or more members. This keeps each result
        /// set going to a single member, which the forward-only walk in BindResultMembers depends
        /// on.
        /// </summary>
        private static void ValidateBindings(Type resultType, IList<ResultMemberBinding> bindings)
        {
            var duplicate = bindings
                .GroupBy(x => x.Attribute.ResultIndex)
                .FirstOrDefault(x => x.Count() > 1);

            if (duplicate != null)
                throw new InvalidOperationException(string.Format(
                    "Type '{0}' defines multiple ProcedureResultAttribute bindings for result index {1}.",
                    resultType.FullName, duplicate.Key));
        }

        /// <summary>
        /// Does nothing when no member targets the main result and throws when more than one does.
        /// DBNull is passed on as null, so the member gets its type's default value.
        /// </summary>
        private static void BindMainResultMembers(object instance, object mainResult)
        {
            if (instance == null)
                return;

            var bindings = GetMainResultBindings(instance.GetType());

            if (bindings.Count == 0)
                return;

            if (bindings.Count > 1)
                throw new InvalidOperationException(string.Format(
                    "Type '{0}' defines multiple ProcedureResultAttribute bindings for the main procedure result.",
                    instance.GetType().FullName));

            var binding = bindings[0];
            object value = ConvertScalarValue(binding.MemberType, mainResult == DBNull.Value ? null : mainResult);
            binding.SetValue(instance, value);
        }

        /// <summary>
        /// Chooses a reader strategy from the member type. DataTable loads the whole set, named by
        /// the attribute's Name when one is given. Enumerables of object become a list of dynamic
        /// rows. Enumerables of simple types read a single column, and other enumerables map each
        /// row. string and byte[] are treated as scalars because TryGetEnumerableElementType
        /// excludes them.
        /// </summary>
        private static object ReadResultValue(Type propertyType, ProcedureResultAttribute attr, IDataReader reader)
        {
            if (propertyType == typeof(DataTable))
                return reader.ToDataTable(string.IsNullOrEmpty(attr.Name) ? null : attr.Name);

            Type elementType;
            if (TryGetEnumerableElementType(propertyType, out elementType))
            {
                if (elementType == typeof(object))
                    return reader.EnumerateReader().ToList();

                if (elementType.IsValueType || elementType == typeof(string) || elementType == typeof(Guid) || elementType == typeof(byte[]))
                    return ReadSimpleList(propertyType, elementType, attr, reader);

                return ReadComplexList(propertyType, elementType, reader);
            }

            if (propertyType.IsValueType || propertyType == typeof(string) || propertyType == typeof(Guid) || propertyType == typeof(byte[]))
                return ReadSimpleValue(propertyType, attr, reader);

            return ReadComplexValue(propertyType, reader);
        }

        /// <summary>
        /// Takes the chosen column from the first row only. The loop keeps calling Read so the rest
        /// of the set is drained before the next NextResult. An empty set or a null first value
        /// gives the property type's default.
        /// </summary>
        private static object ReadSimpleValue(Type propertyType, ProcedureResultAttribute attr, IDataReader reader)
        {
            object value = null;
            int ordinal = -1;
            bool initialized = false;

            while (reader.Read())
            {
                if (!initialized)
                {
                    ordinal = GetOrdinal(reader, attr);
                    value = reader.IsDBNull(ordinal) ? null : reader[ordinal];
                    initialized = true;
                }
            }

            if (!initialized || value == null)
                return DynamicCast.GetDefaultValue(propertyType);

            return ConvertScalarValue(propertyType, value);
        }

        /// <summary>
        /// The column ordinal is resolved once, on the first row. DBNull rows add the element
        /// type's default. Guids are parsed from their text form, and text that fails to parse adds
        /// the default. Enums are built from their stored underlying value. Nullable elements are
        /// converted to the underlying type and stored in a List of the nullable type.
        /// </summary>
        private static object ReadSimpleList(Type propertyType, Type elementType, ProcedureResultAttribute attr, IDataReader reader)
        {
            Type targetElementType = Nullable.GetUnderlyingType(elementType) ?? elementType;
            IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
            int ordinal = -1;
            bool initialized = false;

            while (reader.Read())
            {
                if (!initialized)
                {
                    ordinal = GetOrdinal(reader, attr);
                    initialized = true;
                }

                if (reader.IsDBNull(ordinal))
                {
                    list.Add(DynamicCast.GetDefaultValue(elementType));
                    continue;
                }

                object value = reader[ordinal];

                if (targetElementType == typeof(Guid))
                {
                    Guid guid;
                    if (Guid.TryParse(value.ToString(), out guid))
                        list.Add(guid);
                    else
                        list.Add(DynamicCast.GetDefaultValue(elementType));
                }
                else if (targetElementType.IsEnum)
                {
                    list.Add(Enum.ToObject(targetElementType, value));
                }
                else
                {
                    list.Add(DynamicCast.CastObject(targetElementType, value));
                }
            }

            // Array members get an array copied from the list. Every other enumerable member type
            // receives the List instance itself.
            if (propertyType.IsArray)
            {
                Array array = Array.CreateInstance(elementType, list.Count);
                list.CopyTo(array, 0);
                return array;
            }

            return list;
        }

        /// <summary>
        /// Maps only the first row to the target type and drains any remaining rows. An empty
        /// result set leaves the member null.
        /// </summary>
        private static object ReadComplexValue(Type propertyType, IDataReader reader)
        {
            object result = null;
            bool initialized = false;

            while (reader.Read())
            {
                if (!initialized)
                {
                    result = reader.RowToDynamic().Map(propertyType);
                    initialized = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Maps every row of the set to the element type, producing one element per row, and copies
        /// the list into an array when the member is an array.
        /// </summary>
        private static object ReadComplexList(Type propertyType, Type elementType, IDataReader reader)
        {
            IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));

            while (reader.Read())
                list.Add(reader.RowToDynamic().Map(elementType));

            if (propertyType.IsArray)
            {
                Array array = Array.CreateInstance(elementType, list.Count);
                list.CopyTo(array, 0);
                return array;
            }

            return list;
        }

        /// <summary>
        /// string implements IEnumerable&lt;char&gt;, so it is rejected up front; otherwise it
        /// would be treated as a list. Arrays are handled first. IEnumerable&lt;T&gt; is checked by
        /// its definition because GetInterfaces on that interface type does not list the interface
        /// itself. Any other type uses the first IEnumerable&lt;T&gt; it implements.
        /// </summary>
        private static bool TryGetEnumerableElementType(Type type, out Type elementType)
        {
            elementType = null;

            if (type == typeof(string) || type == typeof(byte[]))
                return false;

            if (type.IsArray)
            {
                elementType = type.GetElementType();
                return true;
            }

            if (type.IsGenericType)
            {
                Type genericDefinition = type.GetGenericTypeDefinition();
                if (genericDefinition == typeof(List<>) || genericDefinition == typeof(IList<>) || genericDefinition == typeof(IEnumerable<>))
                {
                    elementType = type.GetGenericArguments()[0];
                    return true;
                }
            }

            Type enumerableInterface = type.GetInterfaces()
                .FirstOrDefault(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IEnumerable<>));

            if (enumerableInterface != null)
            {
                elementType = enumerableInterface.GetGenericArguments()[0];
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the attribute's ColumnName when one is set, and otherwise the first column.
        /// </summary>
        private static int GetOrdinal(IDataReader reader, ProcedureResultAttribute attr)
        {
            if (attr == null || string.IsNullOrEmpty(attr.ColumnName))
                return 0;

            return reader.GetOrdinal(attr.ColumnName);
        }

        /// <summary>
        /// A negative ResultIndex marks the member that receives the procedure's main return value
        /// rather than a result set.
        /// </summary>
        private static bool IsMainResultBinding(ProcedureResultAttribute attribute)
            => attribute != null && attribute.ResultIndex < 0;

        /// <summary>
        /// Nullable targets are unwrapped only to detect Guid and enum types. The general cast
        /// still targets the original type. For example, value 2 with target MyEnum? becomes the
        /// MyEnum member whose value is 2. A Guid string that fails to parse yields the target's
        /// default.
        /// </summary>
        private static object ConvertScalarValue(Type targetType, object value)
        {
            if (value == null)
                return DynamicCast.GetDefaultValue(targetType);

            Type underlyingType = Nullable.GetUnderlyingType(targetType) ?? targetType;

            if (underlyingType == typeof(Guid))
            {
                Guid guid;
                if (Guid.TryParse(value.ToString(), out guid))
                    return guid;

                return DynamicCast.GetDefaultValue(targetType);
            }

            if (underlyingType.IsEnum)
                return Enum.ToObject(underlyingType, value);

            return DynamicCast.CastObject(targetType, value);
        }

        /// <summary>
        /// Holds a member found by reflection along with its type, its attribute and its metadata
        /// token, which serves as the tiebreak when sorting.
        /// </summary>
        private sealed class ResultMemberBinding
        {
            public ProcedureResultAttribute Attribute { get; set; }
            public MemberInfo Member { get; set; }
            public Type MemberType { get; set; }
            public int SortOrder { get; set; }

            /// <summary>
            /// Writes through PropertyInfo or FieldInfo, the only two member kinds the discovery
            /// methods create. Any other MemberInfo is ignored.
            /// </summary>
            public void SetValue(object instance, object value)
            {
                PropertyInfo property = Member as PropertyInfo;
                if (property != null)
                {
                    property.SetValue(instance, value, null);
                    return;
                }

                FieldInfo field = Member as FieldInfo;
                if (field != null)
                    field.SetValue(instance, value);
            }
        }
    }
}
