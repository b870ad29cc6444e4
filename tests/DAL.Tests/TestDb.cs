using System;
using System.IO;
using System.Reflection;
using Pub_Class;
using SQLHelper;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DAL.Tests
{
    /// <summary>
    /// Gives each test new stand-in databases, made from the schema scripts, and runs the SQL
    /// that puts its rows in.
    /// </summary>
    public static class TestDb
    {
        public static void Fresh()
        {
            string sFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "standin");
            if (Directory.Exists(sFolder))
            {
                Directory.Delete(sFolder, true);
            }
            ClsPub.CurUserName = "tester";
            new ClsCN().RunProc("select 1");
            new ClsCNK3().RunProc("select 1");
        }

        public static void Local(string sSql)
        {
            new ClsCN().RunProc(sSql);
        }

        public static void K3(string sSql)
        {
            new ClsCNK3().RunProc(sSql);
        }

        /// <summary>
        /// A public field of a bill class or model, for tests that run one path over several classes.
        /// </summary>
        public static object Field(object o, string sName)
        {
            return o.GetType().GetField(sName).GetValue(o);
        }

        public static void SetField(object o, string sName, object oValue)
        {
            FieldInfo oField = o.GetType().GetField(sName);
            oField.SetValue(o, Convert.ChangeType(oValue, oField.FieldType));
        }
    }
}
