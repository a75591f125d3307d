/*
 * The customers controllers' part of the save: each controller's save data, with its type, under
 * the controller's unique id, and the orders its guests hold. The start registers it as a unique saveable; a load hands every
 * controller in the scene the data saved under its id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Sushi
{
    public class SushiCustomersSave : ISaveable
    {
        public bool SaveInDefaultSave => false;
        public int SavePriority => 0;

        public ISavePack SaveYourself()
        {
            var pack = new SushiCustomersSavePack { orders = Game.CurrentSushiGameService.Orders.Save() };
            foreach (SushiCustomersController controller in Object.FindObjectsOfType<SushiCustomersController>())
            {
                ISushiCustomersControllerSaveData data = controller.Save();
                pack.controllers.Add(new SushiCustomersSavePack.ControllerSave
                {
                    uniqueId = controller.UniqueId,
                    type = data.GetType().FullName,
                    json = JsonUtility.ToJson(data),
                });
            }

            return pack;
        }
    }

    [Serializable]
    public class SushiCustomersSavePack : ISavePack
    {
        public List<ControllerSave> controllers = new List<ControllerSave>();
        public List<OrderSave> orders = new List<OrderSave>();

        public void AfterLoad()
        {
            Game.CurrentSushiGameService.Orders.Load(orders);
            foreach (SushiCustomersController controller in Object.FindObjectsOfType<SushiCustomersController>())
            {
                if (controllers.Find(x => x.uniqueId == controller.UniqueId) is { } save)
                {
                    controller.Load((ISushiCustomersControllerSaveData) JsonUtility.FromJson(save.json, Type.GetType(save.type)));
                }
            }
        }

        [Serializable]
        public class ControllerSave
        {
            public int uniqueId;
            public string type;
            public string json;
        }
    }
}
