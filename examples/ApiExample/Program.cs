// Example: opens the module's link through WiHDConfigInterface (the port its App.config names),
// performs each task named on the command line through ExecuteTaskBlocking, prints the result
// and the object the task filled, then closes the link.
// mono ApiExample.exe GET_MODULE_STATUS GET_ASSOCIATE_DEVICE_NAME SET_POWER_ON_OFF=WIHD_OFF ...
// A value after '=' sets the first property of the task's input object (a state, a WVAN id, a
// file name).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UtilLib;
using WiHDConfigInterface;

namespace ApiExample
{
    static class Program
    {
        /// <summary>
        /// The object each task fills; it is the output object, or the input object where the
        /// task's output is a WiHD_Result_t.
        /// </summary>
        static readonly Dictionary<WIHD_TASK_ID, Type> TaskObjects = new Dictionary<WIHD_TASK_ID, Type>
        {
            { WIHD_TASK_ID.GET_NETWORK_INFO_LIST, typeof(WiHD_NetworkInfoList_t) },
            { WIHD_TASK_ID.GET_SIGNAL_STRENGTH, typeof(WiHD_SignalStrength_t) },
            { WIHD_TASK_ID.GET_MODULE_STATUS, typeof(WiHD_ModuleStatus_t) },
            { WIHD_TASK_ID.GET_AV_FORMAT, typeof(WiHD_AV_Format_t) },
            { WIHD_TASK_ID.GET_CURRENT_WVAN_ID, typeof(WiHD_WVAN_ID_t) },
            { WIHD_TASK_ID.GET_ASSOCIATE_DEVICE_NAME, typeof(WiHD_AssociatedDeviceName_t) },
            { WIHD_TASK_ID.GET_HOST_FIRMWARE_VERSION, typeof(WiHD_Firmware_VersionNo_t) },
            { WIHD_TASK_ID.GET_TEMPERATURE, typeof(WiHD_Temperature_t) },
            { WIHD_TASK_ID.GET_OWN_MAC_ADDRESS, typeof(WiHD_MacAddress_t) },
            { WIHD_TASK_ID.GET_EMBEDDED_FIRMWARE_VERSION, typeof(WiHD_Firmware_VersionNo_t) },
            { WIHD_TASK_ID.GET_NVRAM, typeof(WiHD_BaseBandStatus) },
            { WIHD_TASK_ID.GET_WIHD_SLEEP_WAKEUP, typeof(WiHD_SleepWakeup_t) },
            { WIHD_TASK_ID.GET_POWER_ON_OFF, typeof(WiHD_PowerOnOff_t) },
            { WIHD_TASK_ID.GET_AVAIL_DEVICE, typeof(WiHD_AvailDevice_t) },
            { WIHD_TASK_ID.SET_ONE_CLICK_UPGRADE, typeof(WiHD_Firmware_t) },
            { WIHD_TASK_ID.SET_HOST_FIRMWARE, typeof(WiHD_Firmware_t) },
            { WIHD_TASK_ID.SET_HOST_BOOTLOADER, typeof(WiHD_Firmware_t) },
            { WIHD_TASK_ID.SET_EMBEDDED_FIRMWARE, typeof(WiHD_Firmware_t) },
            { WIHD_TASK_ID.SET_NVRAM_DEFAULTS_HOST, typeof(WiHD_NvRamSetDefaultsHost_t) },
            { WIHD_TASK_ID.SET_NVRAM_DEFAULTS_EMBEDDED, typeof(WiHD_NvRamSetDefaultsEmbedded_t) },
            { WIHD_TASK_ID.SET_WIHD_SLEEP_WAKEUP, typeof(WiHD_SleepWakeup_t) },
            { WIHD_TASK_ID.SET_POWER_ON_OFF, typeof(WiHD_PowerOnOff_t) },
            { WIHD_TASK_ID.SET_DEVICE_CONNECT, typeof(WiHD_DeviceConnect_t) },
            { WIHD_TASK_ID.SET_DEVICE_DISCONNECT, typeof(WiHD_DeviceDisconnect_t) },
            { WIHD_TASK_ID.SET_WVAN_REFRESH, typeof(WiHD_RefreshWVAN_t) },
        };

        static int Main(string[] args)
        {
            // The two handlers print each event and each progress report from the link as they
            // arrive, so their lines can appear between a task's own output.
            WiHDExplorerInterfaceAPI api = new WiHDExplorerInterfaceAPI(HOST_INTERFACE_TYPE.USB_BUS, "",
                (o, e) => Console.WriteLine("Event: " + e + " " + o),
                (p, s) => Console.WriteLine("Progress: " + p + "% " + s));
            SB_STATUS status = api.Open();
            Console.WriteLine("Open: " + status);
            // Any status other than OK ends the program with exit code 1 before any task runs.
            if (status != SB_STATUS.OK)
                return 1;

            foreach (string arg in args)
            {
                // The split limit of 2 keeps any later '=' inside the value;
                // "SET_POWER_ON_OFF=WIHD_OFF" gives the name "SET_POWER_ON_OFF" and the value
                // "WIHD_OFF", and an argument without '=' gives the name alone.
                string[] nameValue = arg.Split(new[] { '=' }, 2);
                // An unknown task name throws here, and a task that TaskObjects does not list
                // throws at the lookup below; either way the program stops before the link is
                // closed.
                WIHD_TASK_ID id = (WIHD_TASK_ID)Enum.Parse(typeof(WIHD_TASK_ID), nameValue[0]);
                object taskObject = Activator.CreateInstance(TaskObjects[id]);
                // The filled object goes in as input for SET_ tasks and GET_AVAIL_DEVICE, and
                // comes back as output for every other task.
                bool isInput = id == WIHD_TASK_ID.GET_AVAIL_DEVICE || nameValue[0].StartsWith("SET_");
                if (nameValue.Length > 1)
                {
                    PropertyInfo property = taskObject.GetType().GetProperties()[0];
                    // An enum property is parsed by member name, as in "WIHD_OFF"; any other type
                    // goes through Convert.ChangeType, so a numeric property takes "5" but throws
                    // on text that is not a number.
                    property.SetValue(taskObject, property.PropertyType.IsEnum ? Enum.Parse(property.PropertyType, nameValue[1]) : Convert.ChangeType(nameValue[1], property.PropertyType));
                }

                WiHD_Result_t result = new WiHD_Result_t();
                // For an input task a fresh WiHD_Result_t takes the output slot, while a GET_ task
                // without input gets null and fills taskObject.
                TaskObject task = new TaskObject { mId = id, mInputObject = isInput ? taskObject : null, mOutputObject = isInput ? new WiHD_Result_t() : taskObject };
                api.ExecuteTaskBlocking(task, ref result);
                // The task's id and status come from the result passed by ref, not from the task
                // object.
                Console.WriteLine("{0}: {1}", result.TaskId, result.TaskStatus);
                // The same object is printed whether it was sent as input or filled as output.
                Print(taskObject, "  ");
            }

            // Close is reached only after every argument has run without an exception.
            api.Close();
            return 0;
        }

        /// <summary>
        /// The object's public properties, and the entries of its public array fields.
        /// </summary>
        static void Print(object o, string indent)
        {
            foreach (PropertyInfo property in o.GetType().GetProperties())
                Console.WriteLine("{0}{1} = {2}", indent, property.Name, property.GetValue(o));
            // Each public field is read as a collection, and its entries are printed one by one.
            foreach (FieldInfo field in o.GetType().GetFields())
            {
                int i = 0;
                foreach (object entry in (IEnumerable)field.GetValue(o))
                {
                    // Entries are numbered from 0, so a field named List prints "  List[0]" and
                    // then that entry's properties indented two more spaces.
                    Console.WriteLine("{0}{1}[{2}]", indent, field.Name, i++);
                    Print(entry, indent + "  ");
                }
            }
        }
    }
}
