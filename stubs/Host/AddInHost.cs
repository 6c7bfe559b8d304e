/*
 * Plain stand-in for the part of MicroStation that loads an add-in, not the real product. It loads
 * the add-in assembly named first on its command line as the host does: it finds the AddIn
 * subclass that carries an AddInAttribute, creates it through its private IntPtr constructor and
 * calls Run. Then it hands each further argument, as a key-in, to the handler that the add-in's
 * KeyinTree resource names for it, and runs the Windows Forms message loop while a form is open.
 */
namespace MicroStationHost
{
    #region using...
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Xml;
    using Bentley.MicroStation;
    #endregion

    public static class AddInHost
    {
        /// <summary>
        /// The key-ins of the loaded add-in, upper case, with the static method that handles each.
        /// </summary>
        private static Dictionary<string, MethodInfo> s_Handlers = new Dictionary<string, MethodInfo>();

        /// <summary>
        /// Loads the add-in and returns what its Run returned.
        /// </summary>
        public static int Load(string AssemblyFileName)
        {
            Assembly AddInAssembly = Assembly.LoadFrom(AssemblyFileName);
            Type AddInType = AddInAssembly.GetTypes().First(T => T.IsSubclassOf(typeof(AddIn))
                && T.GetCustomAttributes(typeof(AddInAttribute), false).Length > 0);
            AddInAttribute Attribute = (AddInAttribute)AddInType.GetCustomAttributes(typeof(AddInAttribute), false)[0];
            AddIn TheAddIn = (AddIn)Activator.CreateInstance(AddInType, BindingFlags.Instance | BindingFlags.NonPublic,
                null, new object[] { IntPtr.Zero }, null);

            s_Handlers.Clear();
            XmlDocument KeyinTree = new XmlDocument();
            using (Stream TreeStream = AddInAssembly.GetManifestResourceStream(Attribute.KeyinTree))
            {
                KeyinTree.Load(TreeStream);
            } // using
            foreach (XmlElement Handler in KeyinTree.GetElementsByTagName("KeyinHandler", "*"))
            {
                // Function names the handler as Namespace.Class.Method.
                string Function = Handler.GetAttribute("Function");
                int Dot = Function.LastIndexOf('.');
                MethodInfo Method = AddInAssembly.GetType(Function.Substring(0, Dot), true).GetMethod(Function.Substring(Dot + 1),
                    BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(string) }, null);
                s_Handlers[Handler.GetAttribute("Keyin").ToUpperInvariant()] = Method;
            } // foreach Handler

            MethodInfo RunMethod = typeof(AddIn).GetMethod("Run", BindingFlags.Instance | BindingFlags.NonPublic);
            return (int)RunMethod.Invoke(TheAddIn, new object[] { new string[0] });
        } // Load

        /// <summary>
        /// Hands a key-in to the longest key-in of the table that it starts with, passing the rest
        /// of it as the handler's argument.
        /// </summary>
        public static void Keyin(string KeyinText)
        {
            string Typed = KeyinText.Trim();
            string Match = s_Handlers.Keys.Where(K => Typed.ToUpperInvariant() == K || Typed.ToUpperInvariant().StartsWith(K + " "))
                .OrderByDescending(K => K.Length).FirstOrDefault();
            if (Match == null)
            {
                Console.WriteLine("Unknown key-in: " + Typed);
                return;
            } // if
            s_Handlers[Match].Invoke(null, new object[] { Typed.Substring(Match.Length).Trim() });
        } // Keyin

        [STAThread]
        public static int Main(string[] Args)
        {
            if (Args.Length == 0)
            {
                Console.Error.WriteLine("usage: MicroStationHost.exe ADDIN.dll [KEYIN ...]");
                return 2;
            } // if
            int Result = Load(Args[0]);
            Console.WriteLine("Loaded add-in " + Path.GetFileName(Args[0]) + ": Run returned " + Result);
            if (Result != 0)
            {
                return Result;
            } // if
            for (int I = 1; I < Args.Length; I++)
            {
                Keyin(Args[I]);
            } // for I
            if (Application.OpenForms.Count > 0)
            {
                Application.Run(Application.OpenForms[0]);
            } // if a key-in opened a form
            return 0;
        } // Main
    } // class AddInHost
} // MicroStationHost
