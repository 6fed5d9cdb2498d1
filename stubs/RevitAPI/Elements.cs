/*
 * Stand-in for Revit's elements (RevitAPI.dll), not Autodesk's code: ids, elements with extensible
 * storage entities, families, family types with activation and preview images, instances, views,
 * and the class filter and collector over a stand-in document.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public class ElementId : IEquatable<ElementId>
    {
        public ElementId(int id)
        {
            IntegerValue = id;
        }

        public static ElementId InvalidElementId { get; } = new ElementId(-1);
        public int IntegerValue { get; }

        public bool Equals(ElementId other) => other is object && other.IntegerValue == IntegerValue;
        public override bool Equals(object obj) => Equals(obj as ElementId);
        public override int GetHashCode() => IntegerValue;
        public override string ToString() => IntegerValue.ToString();
        public static bool operator ==(ElementId a, ElementId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    public class Category
    {
        private static readonly Dictionary<string, ElementId> Ids = new Dictionary<string, ElementId>();

        internal Category(string name)
        {
            Name = name;
            if (!Ids.ContainsKey(name))
                Ids[name] = new ElementId(-2000 - Ids.Count);
            Id = Ids[name];
        }

        public ElementId Id { get; }
        public string Name { get; }
    }

    public class Element
    {
        private readonly Dictionary<Guid, Entity> _entities = new Dictionary<Guid, Entity>();
        private string _name;

        public Document Document { get; internal set; }
        public ElementId Id { get; internal set; }
        public Category Category { get; internal set; }

        public virtual string Name
        {
            get => _name;
            set
            {
                var old = _name;
                if (Document == null)
                    _name = value;
                else
                    Document.Change(this, () => _name = value, () => _name = old);
            }
        }

        public Entity GetEntity(Schema schema) =>
            _entities.TryGetValue(schema.GUID, out var entity) ? new Entity(entity) : new Entity();

        public void SetEntity(Entity entity)
        {
            var guid = entity.Schema.GUID;
            _entities.TryGetValue(guid, out var old);
            Document.Change(this, () => _entities[guid] = new Entity(entity), () =>
            {
                if (old == null) _entities.Remove(guid);
                else _entities[guid] = old;
            });
        }
    }

    public class Family : Element
    {
        internal IEnumerable<FamilySymbol> Symbols =>
            Document.Elements.OfType<FamilySymbol>().Where(symbol => symbol.Family == this);
    }

    public class ElementType : Element
    {
    }

    public class FamilySymbol : ElementType
    {
        private bool _isActive;

        internal FamilySymbol(Family family)
        {
            Family = family;
        }

        public Family Family { get; }
        public bool IsActive => _isActive;

        public void Activate()
        {
            if (!_isActive)
                Document.Change(this, () => _isActive = true, () => _isActive = false);
        }

        /// <summary>A plain preview: the requested size filled with a colour drawn from the type's name.</summary>
        public Bitmap GetPreviewImage(Size size)
        {
            var bitmap = new Bitmap(size.Width, size.Height);
            using (var graphics = Graphics.FromImage(bitmap))
                graphics.Clear(Color.FromArgb(Name.GetHashCode() | unchecked((int) 0xFF000000)));
            return bitmap;
        }
    }

    public class FamilyInstance : Element
    {
        internal FamilyInstance(FamilySymbol symbol)
        {
            Symbol = symbol;
        }

        public FamilySymbol Symbol { get; }

        /// <summary>Stand-in only: adds an instance of the type, as a placement in the model does.</summary>
        public static FamilyInstance Place(FamilySymbol symbol)
        {
            symbol.Document.EnsureModifiable();
            return symbol.Document.AddElement(new FamilyInstance(symbol) { Category = symbol.Category });
        }
    }

    public class View : Element
    {
    }

    public abstract class ElementFilter
    {
        internal abstract bool PassesElement(Element element);
    }

    public class ElementClassFilter : ElementFilter
    {
        private readonly Type _type;

        public ElementClassFilter(Type type)
        {
            _type = type;
        }

        internal override bool PassesElement(Element element) => _type.IsInstanceOfType(element);
    }

    public class FilteredElementCollector : IEnumerable<Element>
    {
        private readonly Document _document;
        private readonly List<ElementFilter> _filters = new List<ElementFilter>();

        public FilteredElementCollector(Document document)
        {
            _document = document;
        }

        public FilteredElementCollector OfClass(Type type)
        {
            _filters.Add(new ElementClassFilter(type));
            return this;
        }

        /// <summary>
        /// With no filter, iterating here yields every element in id order, whereas Revit throws
        /// when a collector with no filter is iterated.
        /// </summary>
        public IEnumerator<Element> GetEnumerator() => _document.Elements
            .Where(element => _filters.All(filter => filter.PassesElement(element))).OrderBy(element => element.Id.IntegerValue)
            .GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
