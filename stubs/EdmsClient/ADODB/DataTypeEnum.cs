// Stands in for ADODB.DataTypeEnum (the ADO data types the parameters use, with ADO's values).
namespace ADODB
{
    public enum DataTypeEnum
    {
        adSmallInt = 2,
        adInteger = 3,
        adBigInt = 20,
        adChar = 129,
        adDBTimeStamp = 135,
        adVarChar = 200,
        adLongVarChar = 201,
        adLongVarBinary = 205,
    }
}
