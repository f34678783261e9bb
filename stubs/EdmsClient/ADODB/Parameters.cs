// Stands in for ADODB.Parameters (the parameters of an ADO command, in the order appended); a plain class created with new, there is no COM here.
using System;
using System.Collections.Generic;

namespace ADODB
{
    public class Parameters : List<Parameter>
    {
        public void Append(Parameter parameter) => Add(parameter);

        public Parameter this[string name] => Find(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
    }
}
