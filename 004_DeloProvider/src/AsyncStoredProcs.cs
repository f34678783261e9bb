/*
 * Runs the edit_ar stored procedure on a thread-pool task through the shared HeadWrapper.HeadLink
 * object. It then turns any nonzero error code left on that object into a BrirariaException.
 */
using System;
using ADODB;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace DeloProvider
{
    public static partial class AsyncStoredProcs
    {
        private static void ThrowExceptionIfError([CallerMemberName] string callerMemberName = "")
        {
            // Zero means success; otherwise the message is the caller's name plus the error text,
            // e.g. "EditArAsync: ...".
            if (HeadWrapper.HeadLink.ErrCode != 0)
                throw new BrirariaException(HeadWrapper.HeadLink.ErrCode, callerMemberName + ": " + HeadWrapper.HeadLink.ErrText);
        }

        public static async Task EditArAsync(int aIsnOwner, string aArName, string aValue)
        {
            await Task.Run(() =>
                    {
                        Command command = HeadWrapper.HeadLink.GetProc("edit_ar");
                        command.Parameters.Append(PG.Get<int>(command, "aIsnOwner", DataTypeEnum.adInteger, 4, aIsnOwner, ParameterDirectionEnum.adParamInput));
                        command.Parameters.Append(PG.Get<string>(command, "aArName", DataTypeEnum.adVarChar, 24, aArName, ParameterDirectionEnum.adParamInput));
                        // aCard is always sent empty; callers cannot supply it.
                        command.Parameters.Append(PG.Get<string>(command, "aCard", DataTypeEnum.adVarChar, 48, "", ParameterDirectionEnum.adParamInput));
                        command.Parameters.Append(PG.Get<string>(command, "aValue", DataTypeEnum.adVarChar, 2000, aValue, ParameterDirectionEnum.adParamInput));

                        HeadWrapper.HeadLink.ExecuteProc(command);
                        // Must follow ExecuteProc, since it reads the error state that call
                        // leaves; thrown here, it faults the returned task.
                        ThrowExceptionIfError();
                    }
             );
        }
    }
}
