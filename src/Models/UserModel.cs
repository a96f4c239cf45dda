/*
 * Holds the sandbox's settings as process-wide static state, plus a per-request snapshot of it.
 * Initialize must run first: it fills Customers, which GetUserPvPlants looks up, then loads the
 * active customer's plants and makes sure the selected plant is one of them. UserModel copies the
 * static values when it is constructed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace KendoSandbox.Models
{
    public static class SettingsModel
    {
        public static IDictionary<Guid, string> Customers { get; set; }
        public static IDictionary<Guid, string> PowerPlants { get; set; }
        public static Guid UserId { get; set; }
        public static Guid PowerplantId { get; set; }
        public static string Name { get; set; }
        public static string Language { get; set; }

        /// <summary>
        /// Aliases UserId, so selecting a customer and setting UserId change the same value.
        /// </summary>
        public static Guid SelectedCustomer
        {
            get { return UserId; }
            set { UserId = value; }
        }
        public static Guid SelectedPowerPlant
        {
            get { return PowerplantId; }
            set { PowerplantId = value; }
        }
        public static void Initialize()
        {
            Customers = new Dictionary<Guid, string> {
                { new Guid("C1557755-31F2-40B9-9228-0016B618E1AC"), "User1"}, 
                { new Guid("C22704A6-A22D-4BD2-AEBE-53A0730FA222"), "User2"}, 
                { new Guid("C3B887B4-327B-4345-BBF0-002759251431"), "User3"}
            };


            PowerPlants = GetUserPvPlants(UserId);
            // PowerplantId starts as Guid.Empty, which is none of the plant keys, so the first
            // call falls back to the first plant the dictionary enumerates.
            if (!PowerPlants.ContainsKey(PowerplantId))
            {
                var firstPowerPlant = PowerPlants.First();
                SelectedPowerPlant = firstPowerPlant.Key;
            }

            //testing delay
            System.Threading.Thread.Sleep(1000);
        }

        public static IDictionary<Guid, string> GetUserPvPlants(Guid? id)
        {
            // Name is taken before UserId changes, and an id not in Customers throws
            // KeyNotFoundException. For example, a null id with UserId set to the second key gives
            // Name User2 and Language de.
            Name = Customers[id ?? SelectedCustomer];
            if (id != null) UserId = id.Value;
            if (SelectedCustomer == new Guid("C1557755-31F2-40B9-9228-0016B618E1AC"))
            {
                Language = "en";
            }
            if (SelectedCustomer == new Guid("C22704A6-A22D-4BD2-AEBE-53A0730FA222"))
            {
                Language = "de";
            }
            if (SelectedCustomer == new Guid("C3B887B4-327B-4345-BBF0-002759251431"))
            {
                Language = "fr";
            }

            // Every customer gets the same three plant keys and only the names differ, so a
            // selected plant stays valid after switching customer.
            var pvPlants = new Dictionary<Guid, string> {
                                { new Guid("D1A6B6A0-E07B-4D3F-90AE-002FB0AEFAAC"), Name + ": PV Plant 1"}, 
                                { new Guid("D2DB676C-A56B-468F-993F-003F2AA135F4"), Name + ": PV Plant 2"}, 
                                { new Guid("D3F8EB0A-9030-4437-8B04-0040BE75434B"), Name + ": PV Plant 3"}
            };
                       
            //testing delay
            System.Threading.Thread.Sleep(1000);

            return pvPlants;

        }
    }

    public class UserModel
    {
        public IDictionary<Guid, string> Customers { get; set; }
        public IDictionary<Guid, string> PowerPlants { get; set; }
        public Guid UserId { get; set; }
        public Guid PowerplantId { get; set; }
        public UserModel()
        {
            Customers = SettingsModel.Customers;
            PowerPlants = SettingsModel.PowerPlants;
            UserId = SettingsModel.UserId;
            PowerplantId = SettingsModel.PowerplantId;
        }
    }
}
