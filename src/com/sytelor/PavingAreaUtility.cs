/*
 * Turns named groups of paving-area meshes under AppConfig.RoomSceneMeshRoot on and off, reports
 * whether a group is visible, lists which groups the loaded scene has, and resets every
 * PavingAreaScheme under the root. Each PavingAreaType is found as a direct child of the root
 * whose name is the enum value's name. DBDX also covers a sibling node named DBDJ. Every method
 * returns early, or reports null or false, when the root is missing or has no children, so calls
 * before a room scene is loaded do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.sytelor
{
    public sealed class PavingAreaUtility
    {
        /// <summary>
        /// Toggling the parent node hides or shows all its meshes at once. Afterwards each direct
        /// child is passed to RoomSceneInfo.RecordAreaScheme whatever isShow is, so the record is
        /// refreshed on both show and hide.
        /// </summary>
        public static void Show(PavingAreaType type, bool isShow)
        {
            Transform root = AppConfig.RoomSceneMeshRoot;
            if (root == null || root.childCount <= 0)
            {
                return;
            }
            // DBDX is the one type that maps to two nodes, DBDX and DBDJ, which are switched
            // together; either may be absent and is then skipped.
            if (type == PavingAreaType.DBDX)
            {
                Transform dxTrans = root.Find("DBDX");
                Transform djTrans = root.Find("DBDJ");

                if (dxTrans != null)
                {
                    dxTrans.gameObject.SetActive(isShow);
                    foreach (Transform child in dxTrans)
                    {
                        RoomSceneInfo.RecordAreaScheme(child.gameObject);
                    }
                }
                if (djTrans != null)
                {
                    djTrans.gameObject.SetActive(isShow);
                    foreach (Transform child in djTrans)
                    {
                        RoomSceneInfo.RecordAreaScheme(child.gameObject);
                    }
                }
            }
            else
            {
                // For the other types the child is looked up by the enum name, so a type whose
                // node is missing is silently ignored.
                Transform tempTrans = root.Find(type.ToString());
                if (tempTrans != null)
                {
                    tempTrans.gameObject.SetActive(isShow);
                    foreach (Transform child in tempTrans)
                    {
                        RoomSceneInfo.RecordAreaScheme(child.gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Uses activeInHierarchy, so the answer is false when the node itself is active but the
        /// root or another ancestor is inactive.
        /// </summary>
        public static bool IsShow(PavingAreaType type)
        {
            Transform root = AppConfig.RoomSceneMeshRoot;
            if (root == null || root.childCount <= 0)
            {
                return false;
            }
            Transform tempTrans = null;
            // For DBDX only the DBDX node is consulted; the DBDJ node that Show switches with it
            // is not looked at.
            if (type == PavingAreaType.DBDX)
            {
                tempTrans = root.Find("DBDX");
            }
            else
            {
                tempTrans = root.Find(type.ToString());
            }
            
            if (tempTrans != null)
            {
                return tempTrans.gameObject.activeInHierarchy;
            }
            return false;
        }

        /// <summary>
        /// The list is built inside the ModelInfo.GetProductType callback, so the result reaches
        /// the caller only through callback. It gets null when there is no root or no product-type
        /// list, and otherwise a list that may be empty.
        /// </summary>
        public static void GetAreaList(Action<List<KeyValuePair<string, PavingAreaType>>> callback)
        {
            Transform root = AppConfig.RoomSceneMeshRoot;
            if (root == null || root.childCount <= 0)
            {
                callback(null);
                return;
            }
            ModelInfo.GetProductType((kvp) =>
            {
                if (kvp.Value.list == null)
                {
                    callback(null);
                    return;
                }
                List<KeyValuePair<string, PavingAreaType>> areas = new List<KeyValuePair<string, PavingAreaType>>();
                // Root children are walked in order, and each is paired with the first product
                // type whose code matches that child's node name. The break stops after one match,
                // so each child adds at most one entry and the list follows child order. For
                // example, children DBDX then QHP with items coded HP and BDX give [(BDX item's
                // name, DBDX), (HP item's name, QHP)]. Children that match no pair, such as DBDJ,
                // add nothing.
                List<ProductTypeItemModel> temp_items = new List<ProductTypeItemModel>(kvp.Value.list);
                foreach (Transform child in root)
                {
                    foreach (ProductTypeItemModel item in temp_items)
                    {
                        if (child.name == PavingAreaType.DBDX.ToString() && "BDX" == item.code)
                        {
                            areas.Add(new KeyValuePair<string, PavingAreaType>(item.name, PavingAreaType.DBDX));
                            break;
                        }
                        else if (child.name == PavingAreaType.DPH.ToString() && "PHZ" == item.code)
                        {
                            areas.Add(new KeyValuePair<string, PavingAreaType>(item.name, PavingAreaType.DPH));
                            break;
                        }
                        else if (child.name == PavingAreaType.LDD.ToString() && "DD" == item.code)
                        {
                            areas.Add(new KeyValuePair<string, PavingAreaType>(item.name, PavingAreaType.LDD));
                            break;
                        }
                        else if (child.name == PavingAreaType.QBJQ.ToString() && "BJQ" == item.code)
                        {
                            areas.Add(new KeyValuePair<string, PavingAreaType>(item.name, PavingAreaType.QBJQ));
                            break;
                        }
                        else if (child.name == PavingAreaType.QHP.ToString() && "HP" == item.code)
                        {
                            areas.Add(new KeyValuePair<string, PavingAreaType>(item.name, PavingAreaType.QHP));
                            break;
                        }
                        else if (child.name == PavingAreaType.QLMZ.ToString() && "LMZ" == item.code)
                        {
                            areas.Add(new KeyValuePair<string, PavingAreaType>(item.name, PavingAreaType.QLMZ));
                            break;
                        }
                        else if (child.name == PavingAreaType.QYX.ToString() && "YX" == item.code)
                        {
                            areas.Add(new KeyValuePair<string, PavingAreaType>(item.name, PavingAreaType.QYX));
                            break;
                        }
                        else if (child.name == PavingAreaType.TPH.ToString() && "TPH" == item.code)
                        {
                            areas.Add(new KeyValuePair<string, PavingAreaType>(item.name, PavingAreaType.TPH));
                            break;
                        }
                    }
                }

                callback(areas);
            }, false);
        }

        /// <summary>
        /// Collects PavingAreaScheme components on the root and all its descendants. The true
        /// argument includes inactive ones, so areas currently hidden by Show are reset too.
        /// </summary>
        public static void Reset()
        {
            Transform root = AppConfig.RoomSceneMeshRoot;
            if (null == root || root.childCount <= 0)
            {
                return;
            }
            PavingAreaScheme[] pasArr = root.GetComponentsInChildren<PavingAreaScheme>(true);
            if (pasArr != null)
            {
                foreach (var item in pasArr)
                {
                    item.Reset();
                }
            }
        }
    }
}
