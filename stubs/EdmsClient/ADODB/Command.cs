// Stands in for ADODB.Command (an ADO command: a stored procedure of the EDMS database and its parameters); a plain class created with new, there is no COM here.
namespace ADODB
{
    public class Command
    {
        public Command(string name) => CommandText = name;

        public string CommandText { get; set; }
        public Parameters Parameters { get; } = new Parameters();

        public Parameter CreateParameter(string name, DataTypeEnum type, ParameterDirectionEnum direction, int size, object value)
            => new Parameter { Name = name, Type = type, Direction = direction, Size = size, Value = value };
    }
}
