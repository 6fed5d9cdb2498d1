/*
 * Stand-in for Revit's extensible storage (RevitAPI.dll), not Autodesk's code: schemas registered
 * by GUID in memory, simple fields, and entities that keep their field values per element.
 */
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public enum AccessLevel
    {
        Public,
        Vendor,
        Application
    }

    public class Field
    {
        internal Field(string name, Type valueType)
        {
            FieldName = name;
            ValueType = valueType;
        }

        public string FieldName { get; }
        public Type ValueType { get; }
    }

    public class FieldBuilder
    {
    }

    public class Schema
    {
        private static readonly Dictionary<Guid, Schema> Schemas = new Dictionary<Guid, Schema>();
        private readonly Dictionary<string, Field> _fields = new Dictionary<string, Field>();

        internal Schema(Guid guid, string name, IEnumerable<Field> fields)
        {
            GUID = guid;
            SchemaName = name;
            foreach (var field in fields)
                _fields[field.FieldName] = field;
        }

        public Guid GUID { get; }
        public string SchemaName { get; }

        public static Schema Lookup(Guid guid)
        {
            lock (Schemas)
                return Schemas.TryGetValue(guid, out var schema) ? schema : null;
        }

        public Field GetField(string fieldName) => _fields.TryGetValue(fieldName, out var field) ? field : null;

        internal static Schema Register(Schema schema)
        {
            lock (Schemas)
            {
                if (Schemas.ContainsKey(schema.GUID))
                    throw new Exceptions.ArgumentException("A schema with this GUID already exists.");
                return Schemas[schema.GUID] = schema;
            }
        }
    }

    public class SchemaBuilder
    {
        private readonly Guid _guid;
        private readonly List<Field> _fields = new List<Field>();
        private string _name;

        public SchemaBuilder(Guid guid)
        {
            _guid = guid;
        }

        /// <summary>
        /// The access level and vendor id are ignored in this stub, so any caller can read and
        /// write every field; Revit lets only the add-in with the matching vendor id or application
        /// id read or write a schema set to the Vendor or Application level.
        /// </summary>
        public SchemaBuilder SetReadAccessLevel(AccessLevel level) => this;
        public SchemaBuilder SetWriteAccessLevel(AccessLevel level) => this;
        public SchemaBuilder SetVendorId(string vendorId) => this;

        public SchemaBuilder SetSchemaName(string name)
        {
            _name = name;
            return this;
        }

        public FieldBuilder AddSimpleField(string fieldName, Type fieldType)
        {
            _fields.Add(new Field(fieldName, fieldType));
            return new FieldBuilder();
        }

        public Schema Finish() => Schema.Register(new Schema(_guid, _name, _fields));
    }

    public class Entity
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Entity()
        {
        }

        public Entity(Schema schema)
        {
            Schema = schema;
        }

        internal Entity(Entity other)
        {
            Schema = other.Schema;
            foreach (var pair in other._values)
                _values[pair.Key] = pair.Value;
        }

        public Schema Schema { get; }

        public bool IsValid() => Schema != null;

        public T Get<T>(Field field) =>
            CheckField(field) && _values.TryGetValue(field.FieldName, out var value) ? (T) value : default(T);

        public void Set<T>(Field field, T value)
        {
            if (CheckField(field) && field.ValueType != typeof(T))
                throw new Exceptions.ArgumentException("The value type does not match the field.");
            _values[field.FieldName] = value;
        }

        private bool CheckField(Field field)
        {
            if (!IsValid() || field == null || Schema.GetField(field.FieldName) != field)
                throw new Exceptions.ArgumentException("The field does not belong to this entity's schema.");
            return true;
        }
    }
}
