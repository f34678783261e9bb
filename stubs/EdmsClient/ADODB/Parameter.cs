// Stands in for ADODB.Parameter (an ADO command parameter); a plain class created with new, there is no COM here.
namespace ADODB
{
    public class Parameter
    {
        public string Name { get; set; }
        public DataTypeEnum Type { get; set; }
        public ParameterDirectionEnum Direction { get; set; }
        public int Size { get; set; }
        public object Value { get; set; }
    }
}
