/*
 * Stores and reads typed values on Revit elements through extensible storage, with the schema
 * described by attributes on a marker type. GetSchema reads the schema GUID from the type's schema
 * attribute. It reuses a schema already registered under that GUID, or builds one with a simple
 * field for each attributed property. ReadData and WriteData resolve that schema, then get or set
 * one named field in the element's entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Braletor.Goujianwu.Revit.Plugin.Attributes;

namespace Braletor.Goujianwu.Revit.Plugin.Mixins
{
    internal static class ElementMixin
    {
        /// <summary>
        /// Collects the field name and storage type from each public property that carries the
        /// entity attribute; properties without it are skipped, and two properties with the same
        /// field name make ToDictionary throw.
        /// </summary>
        internal static IDictionary<string, Type> Fields(Type type)
        {
            return type.GetProperties().Select(property =>
            {
                return property.GetCustomAttributes(typeof(GoujianwuEntityAttribute), true)
                    .Cast<GoujianwuEntityAttribute>().FirstOrDefault();
            }).Where(attr => attr != null).ToDictionary(attr => attr.FieldName, attr => attr.DataType);
        }

        internal static Schema GetSchema(Type type)
        {
            try
            {
                var schemaAttribute =
                    type.GetCustomAttributes(typeof(GoujianwuSchemaAttribute), false).Cast<GoujianwuSchemaAttribute>()
                        .FirstOrDefault();

                var rawSchemaId = schemaAttribute?.SchemaId;

                // A type without the attribute, or with an empty id, has no schema, and null is
                // returned.
                if (string.IsNullOrEmpty(rawSchemaId))
                {
                    return null;
                }

                // Malformed GUID text throws here; the catch below logs it and rethrows.
                var schemaId = new Guid(rawSchemaId);

                // Reuses a schema already registered under this GUID, so the builder runs only
                // when none exists yet.
                var schema = Schema.Lookup(schemaId);

                if (schema == null)
                {
                    var builder = new SchemaBuilder(schemaId);

                    builder.SetReadAccessLevel(AccessLevel.Public);
                    // Anyone may read, but writing needs the vendor access granted to the vendor
                    // id set next.
                    builder.SetWriteAccessLevel(AccessLevel.Vendor);
                    builder.SetVendorId("SOLBEVIO");
                    builder.SetSchemaName("GoujianwuRfa");

                    // The stored layout follows the attributes present when the schema is first
                    // built; later attribute changes do not alter an existing schema with the same
                    // GUID.
                    Fields(type).ToList().ForEach(f => builder.AddSimpleField(f.Key, f.Value));

                    schema = builder.Finish();
                }

                return schema;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        internal static TField ReadData<TSchema, TField>(this Element element, string fieldName)
            where TField : class
        {
            try
            {
                var schema = GetSchema(typeof(TSchema));

                var field = schema.GetField(fieldName);

                // Any exception from a null schema or an unknown field is caught below and becomes
                // a null result.
                var entity = element.GetEntity(schema);

                // An element that never had this entity gives an invalid entity, and null is
                // returned.
                return entity.IsValid() ? entity.Get<TField>(field) : null;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return null;
            }
        }

        /// <summary>
        /// 以schema模式，向Element中写入指定字段的数据
        /// </summary>
        /// <param name="element">要写入数据的数据layer</param>
        /// <param name="withTransaction">是否以一个transaction包围数据写入</param>
        /// <param name="fieldName">字段名字</param>
        /// <param name="data">数据</param>
        /// <typeparam name="TSchema">schema</typeparam>
        /// <typeparam name="TField">数据类型</typeparam>
        /// <returns>是否写入成功</returns>
        internal static bool WriteData<TSchema, TField>(this Element element, string fieldName, TField data,
            bool withTransaction = true)
            where TField : class
        {
            // With withTransaction false the caller must already hold an open transaction, as
            // WriteInfo does through Document.Transaction.
            Transaction transaction = null;

            if (withTransaction)
            {
                transaction = new Transaction(element.Document, "Write entity");
            }

            try
            {
                var schema = GetSchema(typeof(TSchema));

                transaction?.Start();

                var entity = element.GetEntity(schema);

                // The first write on an element creates a fresh entity; later writes change the
                // existing one and keep its other fields.
                if (!entity.IsValid())
                {
                    entity = new Entity(schema);
                }

                var field = schema.GetField(fieldName);

                entity.Set(field, data);

                // Nothing is stored on the element until the whole entity is set back here.
                element.SetEntity(entity);

                transaction?.Commit();

                return true;
            }
            catch (Exception)
            {
                // A failure rolls back the transaction this method started, if any, and is reported
                // as false rather than thrown.
                if (transaction?.GetStatus() == TransactionStatus.Started)
                    transaction.RollBack();

                return false;
            }
            finally
            {
                transaction?.Dispose();
            }

        }
    }
}
