using UnityEngine;
using System;
using com.sytelor;
using System.Collections.Generic;

/// <summary>
/// The recycled grid, several items a row, behind Home's scenes (SceneItem), the product centre
/// and favourites (ProductPrefab) and the panoramas (PanoramaItem).
/// </summary>
public class MultipleWrapContent : WrapContentBase
{
    /// <summary>
    /// Scrolling only clears the scene tiles it moves (WindowHome.InitializeItem), so once a drag
    /// ends Home shows the names, thumbnails and status of its tiles again.
    /// </summary>
    public void InitializeRooms(List<RoomSceneItemModel> rooms)
    {
        _scrollView.onDragFinished = ShowScenes;
        InstantiateItems(rooms.Count, (item, index) => item.GetComponent<SceneItem>().InitRoomScene(rooms[index], true), null);
    }

    public void InitializeHouseType(List<HouseSceneItemModel> houses)
    {
        _scrollView.onDragFinished = ShowScenes;
        InstantiateItems(houses.Count, (item, index) => item.GetComponent<SceneItem>().InitHouseTypeScene(houses[index], true), null);
    }

    /// <summary>
    /// The drag has not moved the rows yet (that waits for LateUpdate), so they are moved for the
    /// view's new place first, as NGUI's wrap content moves them while the view moves; the tiles
    /// that came into view are then shown too.
    /// </summary>
    void ShowScenes()
    {
        WrapContent();
        WindowHome.Instance.ShowScenesTexture();
    }

    public void InitializeProducts(List<GoodsCommonItemModel> goodList, Action callback)
    {
        InstantiateItems(goodList.Count, (item, index) => item.GetComponent<ProductPrefab>().Produt = goodList[index], callback);
    }

    public void InitializePanoramas(List<PanoramaItemModel> panoramas, Action callback)
    {
        InstantiateItems(panoramas.Count, (item, index) => item.GetComponent<PanoramaItem>().Panorama = panoramas[index], callback);
    }

    /// <summary>
    /// A moved scene or panorama tile is unselected before it takes its new entry; a scene tile
    /// that shows the current scene is selected again when Home shows its tiles.
    /// </summary>
    protected override void SetItemValue(Transform t)
    {
        base.SetItemValue(t);
        SceneItem scene = t.GetComponent<SceneItem>();
        if (scene != null && scene.Value)
        {
            scene.Value = false;
        }
        PanoramaItem panorama = t.GetComponent<PanoramaItem>();
        if (panorama != null && panorama.Value)
        {
            panorama.Value = false;
        }
    }
}
