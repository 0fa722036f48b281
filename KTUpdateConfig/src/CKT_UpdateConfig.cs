using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Data;
using System.Windows.Forms;

namespace KTUpdateConfig
{
    /// <summary>
    /// Entries are rows of named tables in config.xml. The parameter counts below include the table
    /// name at index 0 and a trailing "true" flag.
    /// </summary>
    class CKT_UpdateConfig
    {
        /// <summary>
        /// Table name, six template fields and the replace flag make eight arguments.
        /// </summary>
        const int DOCUMENT_TEMPLATE_PARAM_COUNT = 8;
        /// <summary>
        /// Table name, Location, DeviceClass, DeviceName and the replace flag make five arguments.
        /// </summary>
        const int PLUGIN_PARAM_COUNT = 5;
        /// <summary>
        /// Table name, DeviceClass, DeviceName and the replace flag make four arguments.
        /// </summary>
        const int COMMS_PLUGIN_PARAM_COUNT = 4;
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            //See if we have args to process
            //first read config.xml, add the data see if there is an entry for the module already there.
            System.Text.StringBuilder strDir = new System.Text.StringBuilder(Application.ExecutablePath.Substring(0, Application.ExecutablePath.LastIndexOf(Path.DirectorySeparatorChar)));
            // config.xml is read from and written back to the folder holding the executable, not
            // the working directory.
            strDir.Append(Path.DirectorySeparatorChar);
            strDir.Append("config.xml");
            if (File.Exists(strDir.ToString()))
            {
                // Running with no arguments only prints usage. The file is not rewritten.
                if (args.Length != 0)
                {
                    Console.WriteLine("Number of parameters passed in is. " + args.Length);
                    try
                    {
                        //Read the file
                        using (DataSet doc = new DataSet())
                        {
                            //Remove first parameter
                            string[] outstring = new string[args.Length - 1];
                            // For an add, this array is replaced below by a copy of args.
                            outstring.Initialize();
                            doc.ReadXml(strDir.ToString());
                            //Work work out if we are deleting the row, the remove the first parameter,
                            //OR get a
                            bool JustDelete = false;
                            // A leading "-" means delete. The remaining arguments are shifted down
                            // one place, so that index 0 is again the table name.
                            Console.WriteLine(args[0] + "passed in");
                            if ("-" == args[0])
                            {
                                JustDelete = true;
                                Console.WriteLine(args.Length + "parameters passed in");
                                // The last argument is not copied, so the last slot stays null.
                                // The array is one shorter than args. For example, "-" plus eight
                                // template arguments gives the eight slots the count check
                                // expects.
                                for (int count = 1; count < args.Length - 1; count++)
                                {
                                    outstring[count - 1] = (string)args[count].Clone();
                                }
                                Console.WriteLine(outstring.Length + "parameters passed out");
                            }
                            else
                            {
                                outstring = (string[])args.Clone();
                                Console.WriteLine("Number of parameters passed in is. " + outstring.Length);
                            }
                            Console.WriteLine("arguement 0 = " + outstring[0]);
                            // Any first argument other than the three fixed table names is treated
                            // as the name of a per-device settings table.
                            switch (outstring[0])
                            {
                                case "KTDocumentTemplate":
                                    Console.WriteLine("Processing Document Template");
                                    ProcessDocTemplate(doc, outstring, JustDelete);
                                    break;
                                case "Plugins":
                                    Console.WriteLine("Processing Plugin");
                                    ProcessPlugIn(doc, outstring, JustDelete);
                                    break;
                                case "CommsPlugins":
                                    Console.WriteLine("Processing Plugin");
                                    ProcessCommsPlugIn(doc, outstring, JustDelete);
                                    break;
                                default:
                                    Console.WriteLine("Processing Device Configuration");
                                    ProcessDeviceConfig(doc, outstring, JustDelete);
                                    break;
                            }

                            // save th file back as xml!
                            doc.AcceptChanges();
                            // WriteXml rewrites the whole file from the DataSet. A handler that
                            // rejects its arguments changes nothing, but the file is still written
                            // back.
                            doc.WriteXml(strDir.ToString());
                        }


                    }
                    catch (XmlException e)
                    {
                        // Failures are reported and the program waits for Enter. No exception
                        // escapes, so the process exit code does not signal the failure.
                        Console.WriteLine(e.Message);
                        Console.WriteLine("");
                        Console.WriteLine("Press Enter key to exit!");
                        Console.Read();
                    }
                    catch (FileNotFoundException e)
                    {
                        Console.WriteLine(e.Message);
                        Console.WriteLine("");
                        Console.WriteLine("Press Enter key to exit!");
                        Console.Read();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                        Console.WriteLine("");
                        Console.WriteLine("Press Enter key to exit!");
                        Console.Read();
                    }
                }
                else
                {
                    Console.WriteLine("Update Config Usage ");
                    Console.WriteLine("");
                    Console.WriteLine("A Document Template = \"KTDocumentTemplate\" \"Template Name\"  \"Class ID\" \"Bitmap Resource Name\" \"Workspace true or false\" \"File Extension\" \"FileFilter\"");
                    Console.WriteLine("");
                    Console.WriteLine("A Device AddIn = \"Plugins\" \"Location\" \"Class ID\"  \"Class Name\"");
                    Console.WriteLine("");
                    Console.WriteLine("A Comms Device AddIn = \"Plugins\" \"Class ID\"  \"Class Name\"");
                    Console.WriteLine("");
                    Console.WriteLine("A Device Config= \"DeviceTypeName\" \"Item1Title\" \"Item1\"  \"Item2Title\" \"Item2\" etc in a pair format.");
                    Console.WriteLine("");
                    Console.WriteLine("Note preceding any of the above with a - will delete the row \\ table from the file.");
                    Console.WriteLine("Press Enter key to exit!");
                    Console.Read();
                    return;
                }
            }
            else
            {
                // Nothing is done unless config.xml already exists. This tool never creates the
                // file.
                Console.WriteLine("Could Not find Config.CML");
                Console.WriteLine("");
                Console.WriteLine("Press Enter key to exit!");
                Console.Read();
            }

        }


        /// <summary>
        ///  Handles updating the Document Template entries
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="inDocTemplate"></param>
        static void ProcessDocTemplate(DataSet ds, string[] inDocTemplate, bool JustDelete)
        {
            // Any other argument count leaves the DataSet unchanged without a message.
            if (DOCUMENT_TEMPLATE_PARAM_COUNT == inDocTemplate.Length)
            {
                //Sort out adding a new row
                bool updatingrow = true;



                //do we have a table
                if (ds.Tables.Contains("KTDocumentTemplate"))
                {
                    foreach (DataRow row in ds.Tables["KTDocumentTemplate"].Rows)
                    {
                        // TemplateName is the key. Only the first matching row is handled, because
                        // of the break statements below.
                        if (inDocTemplate[1] == row["TemplateName"].ToString())
                        {
                            // An existing entry is replaced only when the last argument is exactly
                            // "true", which is case-sensitive. Without it, the existing row is
                            // kept and the new values are ignored.
                            if ("true" == inDocTemplate[inDocTemplate.Length - 1] || JustDelete)
                            {
                                //delete it, and add a new one, make sure we always have a version  of the relevant file in the directory!
                                Console.WriteLine("Deleting Row");
                                // Delete only marks the row. It is removed when AcceptChanges runs
                                // in Main. The break ends the loop before the enumeration goes on
                                // over the table being changed.
                                row.Delete();
                                break;
                            }
                            else
                            {
                                Console.WriteLine("Not updating row");
                                updatingrow = false;
                                break;
                            }
                        }

                    }
                }
                else
                {
                    //add the table if we are adding a new entry
                    if (!JustDelete)
                    {
                        Console.WriteLine("Adding new table");
                        // A new table gets only string columns, in the order the values are taken
                        // from the arguments. Index 7, the flag, is never stored.
                        ds.Tables.Add("KTDocumentTemplate");
                        //Add the applicable columns
                        ds.Tables["KTDocumentTemplate"].Columns.Add("TemplateName");
                        ds.Tables["KTDocumentTemplate"].Columns.Add("TemplateClassID");
                        ds.Tables["KTDocumentTemplate"].Columns.Add("TemplateBitmap");
                        ds.Tables["KTDocumentTemplate"].Columns.Add("TemplateWorkspace");
                        ds.Tables["KTDocumentTemplate"].Columns.Add("FileExtension");
                        ds.Tables["KTDocumentTemplate"].Columns.Add("FileFilter");



                    }
                }

                // For a replace, the old row was deleted above, so this adds the new values as a
                // fresh row at the end of the table.
                if (updatingrow && !JustDelete)
                {
                    Console.WriteLine("Adding new row Row");
                    //Add a new row
                    DataRow newrow = ds.Tables["KTDocumentTemplate"].NewRow();
                    //Add the data
                    newrow["TemplateName"] = inDocTemplate[1];
                    newrow["TemplateClassID"] = inDocTemplate[2];
                    newrow["TemplateBitmap"] = inDocTemplate[3];
                    newrow["TemplateWorkspace"] = inDocTemplate[4];
                    newrow["FileExtension"] = inDocTemplate[5];
                    newrow["FileFilter"] = inDocTemplate[6];


                    //Save
                    ds.Tables["KTDocumentTemplate"].Rows.Add(newrow);
                }
            }
        }

        /// <summary>
        /// Handle updating the plugin datatable
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="inPlugin"></param>
        /// <param name="JustDelete"></param>
        private static void ProcessPlugIn(DataSet ds, string[] inPlugin, bool JustDelete)
        {
            // Any other argument count leaves the DataSet unchanged without a message.
            if (PLUGIN_PARAM_COUNT == inPlugin.Length)
            {
                //Sort out adding a new row
                bool updatingrow = true;
                //do we have a table
                if (ds.Tables.Contains("Plugins"))
                {
                    foreach (DataRow row in ds.Tables["Plugins"].Rows)
                    {
                        // DeviceName, the third value, is the key here, not Location or
                        // DeviceClass.
                        if (inPlugin[3] == row["DeviceName"].ToString())
                        {
                            // The same rule as for templates applies: the entry is replaced only
                            // with a trailing "true", or deleted when "-" was given.
                            if ("true" == inPlugin[inPlugin.Length - 1] || JustDelete)
                            {
                                //delete it, and add a new one, make sure we always have a version  of the relevant file in the directory!
                                Console.WriteLine("Deleting Row");
                                // The row is only marked as deleted. The break stops the loop
                                // before the enumeration goes on over the changed table.
                                row.Delete();
                                break;
                            }
                            else
                            {
                                Console.WriteLine("Not updating Row");
                                updatingrow = false;
                                break;
                            }
                        }

                    }
                }
                else
                {
                    //add the table if we are adding a new entry
                    if (!JustDelete)
                    {
                        Console.WriteLine("Adding table");
                        // The table is created only for an add. A delete against a missing table
                        // does nothing.
                        ds.Tables.Add("Plugins");
                        //Add the applicable columns
                        ds.Tables["Plugins"].Columns.Add("Location");
                        ds.Tables["Plugins"].Columns.Add("DeviceClass");
                        ds.Tables["Plugins"].Columns.Add("DeviceName");


                    }
                }

                if (updatingrow && !JustDelete)
                {
                    Console.WriteLine("Adding row");
                    //Add a new row
                    DataRow newrow = ds.Tables["Plugins"].NewRow();
                    //Add the data
                    newrow["Location"] = inPlugin[1];
                    newrow["DeviceClass"] = inPlugin[2];
                    newrow["DeviceName"] = inPlugin[3];


                    //Save
                    ds.Tables["Plugins"].Rows.Add(newrow);
                }
            }
        }

        /// <summary>
        /// Handle updating the Comms plugin datatable
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="inPlugin"></param>
        /// <param name="JustDelete"></param>
        private static void ProcessCommsPlugIn(DataSet ds, string[] inPlugin, bool JustDelete)
        {
            // Any other argument count leaves the DataSet unchanged without a message.
            if (COMMS_PLUGIN_PARAM_COUNT == inPlugin.Length)
            {
                //Sort out adding a new row
                bool updatingrow = true;
                //do we have a table
                if (ds.Tables.Contains("CommsPlugins"))
                {
                    foreach (DataRow row in ds.Tables["CommsPlugins"].Rows)
                    {
                        // DeviceName, the second value, is the key.
                        if (inPlugin[2] == row["DeviceName"].ToString())
                        {
                            // The entry is replaced only with a trailing "true", or deleted when
                            // "-" was given.
                            if ("true" == inPlugin[inPlugin.Length - 1] || JustDelete)
                            {
                                //delete it, and add a new one, make sure we always have a version  of the relevant file in the directory!
                                Console.WriteLine("Deleting Row");
                                // The row is only marked as deleted. The break stops the loop
                                // before the enumeration goes on over the changed table.
                                row.Delete();
                                break;
                            }
                            else
                            {
                                Console.WriteLine("Not updating Row");
                                updatingrow = false;
                                break;
                            }
                        }

                    }
                }
                else
                {
                    //add the table if we are adding a new entry
                    if (!JustDelete)
                    {
                        Console.WriteLine("Adding table");
                        // The table is created only for an add. A delete against a missing table
                        // does nothing.
                        ds.Tables.Add("CommsPlugins");
                        //Add the applicable columns
                        ds.Tables["CommsPlugins"].Columns.Add("DeviceClass");
                        ds.Tables["CommsPlugins"].Columns.Add("DeviceName");


                    }
                }

                if (updatingrow && !JustDelete)
                {
                    Console.WriteLine("Adding row");
                    //Add a new row
                    DataRow newrow = ds.Tables["CommsPlugins"].NewRow();
                    //Add the data
                    newrow["DeviceClass"] = inPlugin[1];
                    newrow["DeviceName"] = inPlugin[2];


                    //Save
                    ds.Tables["CommsPlugins"].Rows.Add(newrow);
                }
            }
        }

        /// <summary>
        /// Handles adding & removing the custom device config table
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="inDeviceConfig"></param>
        /// <param name="JustDelete"></param>
        private static void ProcessDeviceConfig(DataSet ds, string[] inDeviceConfig, bool JustDelete)
        {
            // An even count means the table name, then title/value pairs, then the flag. For
            // example, "Dev" "Port" "1" "true" has a length of 4.
            if (0 == inDeviceConfig.Length % 2)
            {
                // A device table holds one row. Replacing it means dropping and rebuilding the
                // whole table, not matching a row.
                bool updatingrow = true;
                //do we have a table
                if (ds.Tables.Contains(inDeviceConfig[0]))
                {
                    //or to update a row
                    if ("true" == inDeviceConfig[inDeviceConfig.Length - 1] || JustDelete)
                    {
                        //we should always write out the file!
                        Console.WriteLine("Removing table");
                        // The entire table goes, including any columns or rows that this call does
                        // not supply.
                        ds.Tables.Remove(inDeviceConfig[0]);
                    }
                    else
                    {
                        //tell them were not doing it!
                        Console.WriteLine("Not updating row");
                        // If the table exists and the flag is not "true", it is left exactly as it
                        // was.
                        updatingrow = false;
                    }
                }

                // This is also reached when the table did not exist. In that case it is created
                // whatever the flag is.
                if (updatingrow && !JustDelete)
                {
                    ds.AcceptChanges();//commit our changes
                    //add the table if we are adding a new entry
                    Console.WriteLine("Adding Device table");
                    // Tables.Add would throw if the name were still present. It cannot be here,
                    // because an existing table was removed above.
                    ds.Tables.Add(inDeviceConfig[0]);
                    //Add the applicable columns
                    for (int col = 1; col < inDeviceConfig.Length - 1; col += 2)
                    {
                        // Odd indices from 1 up to, but not including, the last index are column
                        // titles. With a length of 6, the titles are at 1 and 3, and index 5 (the
                        // flag) is skipped. A repeated title would make Columns.Add throw.
                        ds.Tables[inDeviceConfig[0]].Columns.Add(inDeviceConfig[col]);
                    }

                    //Add a new row
                    DataRow newrow = ds.Tables[inDeviceConfig[0]].NewRow();
                    //Add the data
                    for (int val = 1; val < inDeviceConfig.Length - 1; val += 2)
                    {
                        // Each value follows its title. With a length of 6, the values are taken
                        // from indices 2 and 4.
                        newrow[inDeviceConfig[val]] = inDeviceConfig[val + 1];
                    }

                    //Save
                    ds.Tables[inDeviceConfig[0]].Rows.Add(newrow);
                }
            }
            else
            {
                //Show an error message 
                Console.WriteLine("Incorrect number of parameters passed in.  Expected an even amount. " + inDeviceConfig.Length + " items passed in. (Device Configuration)");
                // On an odd count, the table is left untouched. Main still writes the file back
                // after the prompt.
                Console.WriteLine("");
                Console.WriteLine("Press Enter key to exit!");
                Console.Read();

            }
        }





    }
}
