/*
 * Serializable wrapper holding an array of GameObject prefabs for the shop.
 */
using System;
using UnityEngine;

namespace JalsaZo.Modules.Shop {
    [Serializable]
    public struct ItemPrefabPreset
    {
        public GameObject[] Prefabs;
    }
}
