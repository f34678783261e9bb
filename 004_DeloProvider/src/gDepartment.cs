/*
 * Holds a department's isn, due and card name as read-only strings, each converted once in the
 * internal constructor from whatever object is passed. The ExpandableObjectConverter lets property
 * grids expand the instance.
 */
using System;
using System.ComponentModel;

namespace DeloProvider
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public sealed class gDepartment
    {
        internal gDepartment(object isn, object due, object cardName)
        {
            Isn = Convert.ToString((dynamic) isn);

            Due = Convert.ToString((dynamic) due);

            CardName = Convert.ToString((dynamic) cardName);
        }

        public string Isn { get; }
        public string Due { get; }
        public string CardName { get; }
    }
}
