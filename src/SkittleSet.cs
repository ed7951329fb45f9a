/*
 * Spawns a group of skittles at its preset points and later releases them into the level. Init
 * must run before Launch, which calls PutToFloor on each stored skittle to move it under MyParent
 * and then destroys the set's own GameObject.
 */
using System.Collections.Generic;
using UnityEngine;
using static Storage.Structs;

public class SkittleSet : MonoBehaviour
{
    #region Settings
    [Header("Main Settings")]
    public PhysicsLayerPreset[] Layers;

    public Transform[] SkittlesPoints;
    private List<Skittle> AllSkittles;
    #endregion

    #region PublicMethods
    public void Init(GameObject Type, int Count, int ForceLayer = -1)
    {
        AllSkittles = new List<Skittle>();

        for (int i = 0; i < Count; i++)
        {
            Color MyColor = Color.white;
            int OrderInLayer = 2;

            SkittlesPoints[i].gameObject.SetActive(true);

            GameObject NewSkittle = Instantiate(Type, SkittlesPoints[i]);

            // The first Layers entry whose FromID is at most i wins, so entries need to run from
            // high to low FromID. For example, FromIDs 6, 3, 0 give index 4 the second entry; with
            // no match, white and order 2 stay.
            for (int j = 0; j < Layers.Length; j++)
            {
                if (i >= Layers[j].FromID)
                {
                    NewSkittle.layer = Layers[j].Layer;
                    MyColor = Layers[j].LayerColor;
                    OrderInLayer = Layers[j].Order;
                    break;
                }
            }

            AllSkittles.Add(NewSkittle.GetComponent<Skittle>().SetMyRender(MyColor, OrderInLayer, ForceLayer));
        }
    }

    public void Launch(Transform MyParent)
    {
        transform.SetParent(MyParent);

        for (int i = 0; i < AllSkittles.Count; i++)
        {
            AllSkittles[i].PutToFloor(MyParent);
        }

        Destroy(gameObject);
    }
    #endregion
}
