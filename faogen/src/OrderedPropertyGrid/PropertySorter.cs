/*
 * Reorders the properties a PropertyGrid shows for an object. GetProperties reads each property's
 * PropertyOrderAttribute number, using 0 when the attribute is absent, and pairs it with the
 * property name. It sorts the pairs with PropertyOrderPair.CompareTo and passes the resulting name
 * list to PropertyDescriptorCollection.Sort. PropertyOrderPair compares by order number first and
 * falls back to the name.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace OrderedPropertyGrid
{
    public class PropertySorter : ExpandableObjectConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value, attributes);
            ArrayList pairs = new ArrayList();

            foreach (PropertyDescriptor property in properties)
            {
                Attribute attribute = property.Attributes[typeof(PropertyOrderAttribute)];
                if (attribute != null)
                {
                    PropertyOrderAttribute order = (PropertyOrderAttribute)attribute;
                    pairs.Add(new PropertyOrderPair(property.Name, order.Order));
                }
                else
                {
                    // Unmarked properties get order 0, so they come before every property marked
                    // with a positive order, such as 11 or 21.
                    pairs.Add(new PropertyOrderPair(property.Name, 0));
                }
            }

            pairs.Sort();

            ArrayList names = new ArrayList();
            foreach (PropertyOrderPair pair in pairs)
            {
                names.Add(pair.Name);
            }

            // The name array fixes the display order: orders 12, 11 and 0 come out as 0, 11, 12.
            return properties.Sort((string[])names.ToArray(typeof(string)));
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyOrderAttribute : Attribute
    {
        private int _order;

        public PropertyOrderAttribute(int order)
        {
            _order = order;
        }

        public int Order
        {
            get { return _order; }
        }
    }

    public class PropertyOrderPair : IComparable
    {
        private int _order;
        private string _name;

        public string Name
        {
            get { return _name; }
        }

        public PropertyOrderPair(string name, int order)
        {
            _order = order;
            _name = name;
        }

        public int CompareTo(object obj)
        {
            // The cast throws InvalidCastException when obj is not a PropertyOrderPair, so the
            // list may hold only pairs.
            PropertyOrderPair other = (PropertyOrderPair)obj;

            // Equal orders fall back to string.Compare, so two unmarked properties sort
            // alphabetically by name.
            if (other._order == _order)
            {
                // same order: sort by name
                return string.Compare(_name, other._name);
            }

            // A smaller order sorts first: 11 against 12 returns -1.
            if (other._order > _order)
            {
                return -1;
            }

            return 1;
        }
    }
}
