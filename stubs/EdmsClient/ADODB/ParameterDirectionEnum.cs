// Stands in for ADODB.ParameterDirectionEnum (the ADO parameter directions, with ADO's values).
namespace ADODB
{
    public enum ParameterDirectionEnum
    {
        adParamInput = 1,
        adParamInputOutput = 3,
    }
}
