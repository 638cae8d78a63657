/*
 * Adds one allow or deny rule for an account to a file's access control list by reading the list,
 * appending the rule, then writing the list back.
 */
using System.IO;
using System.Security.AccessControl;

namespace CalriTix.MyClass
{
    public class ClsWord
    {
        //ファイルにアクセス権を追加
        public static void AddFileSecurity(string fileName, string account,
            FileSystemRights rights, AccessControlType controlType)
        {
            FileSecurity fSecurity = File.GetAccessControl(fileName);
            fSecurity.AddAccessRule(new FileSystemAccessRule(account, rights, controlType));
            File.SetAccessControl(fileName, fSecurity);
        }
    }
}
