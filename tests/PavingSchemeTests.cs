using System.IO;
using com.sytelor;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Paving through PavingManager.OnPavingTile, offline: the endpoint list, the product types and the usage report come
    // from the app's own response cache in ServerDataDirectory, the product images from CacheManager, and the paving type
    // has no mask or gap image.
    public class PavingSchemeTests : GameTest
    {
        readonly Texture2D _squareImage = new Texture2D(4, 4);
        readonly Texture2D _portraitImage = new Texture2D(4, 8);
        readonly GoodsCommonItemModel _square = Product("1", "Square", "400", "400");
        readonly GoodsCommonItemModel _portrait = Product("2", "Portrait", "400", "800");

        public PavingSchemeTests()
        {
            RoomSceneInfo.Clean();
            LoginInfo.Save(new LoginInfo("tester", "", false));
            File.WriteAllText(AppConfig.ServerDataDirectory + "InterfacesResponseModel.json", "{}");
            File.WriteAllText(AppConfig.ServerDataDirectory + "AnalysisProductResponseModel.json", "{}");
            File.WriteAllText(AppConfig.ServerDataDirectory + "ProductTypeResponseModel.json",
                "{\"list\":[{\"id\":\"1\",\"name\":\"Tile\",\"code\":\"ZC\",\"paving_area\":\"DM,QHP\"}]}");
            Singleton<CacheManager>.Instance.AddProductImageToCache(_square.goods_name, _squareImage);
            Singleton<CacheManager>.Instance.AddProductImageToCache(_portrait.goods_name, _portraitImage);
            AppConfig.CurrentRoomSceneInstance = new RoomSceneItemModel { id = "7", code = "R7", is_pano = true };
        }

        public override void Dispose()
        {
            // The cached endpoint list and the open room must not reach the next test.
            ModelInfo.Clear();
            RoomSceneInfo.Clean();
            AppConfig.CurrentRoomSceneInstance = null;
            base.Dispose();
        }

        [Fact]
        public void ReopenedRoomIsPavedAgainFromItsSavedScheme()
        {
            Transform room = BuildRoom();
            Transform floor = room.Find("DM/DM_01");
            PavingManager.Instance.OnPavingTile(PlainTile(), floor, _portrait, null, null, null);
            // Turned as PavingAreaController turns it.
            ShaderUtility.AddToGlobalRotation(floor.GetComponent<Renderer>(), 45f);
            RoomSceneInfo.RecordAreaScheme(floor.gameObject);
            PavingManager.Instance.OnPavingTile(PlainTile(), room.Find("QHP/QHP_01"), _square, null, null, null);
            PavingAreaUtility.Show(PavingAreaType.QHP, false);

            Texture2D thumbnail = null;
            RoomSceneInfo.Save(tex2D => thumbnail = tex2D);
            for (int i = 0; i < 5 && thumbnail == null; i++)
                EngineLoop.Frame();
            Assert.NotNull(thumbnail);
            Assert.True(File.Exists(AppConfig.ClientRoomSceneDataDirectory + "7.json"));
            Assert.True(File.Exists(AppConfig.ClientRoomSceneDataDirectory + "7.jpg"));

            // Closed and opened again: new objects with the bundle's own materials.
            Object.DestroyImmediate(room.gameObject);
            room = BuildRoom();
            RoomSceneInfo.RestoreAreaScheme();

            Material floorMaterial = room.Find("DM/DM_01").GetComponent<Renderer>().sharedMaterial;
            Assert.Same(_portraitImage, floorMaterial.mainTexture);
            Assert.Equal(new Vector2(2f, 1f), floorMaterial.mainTextureScale);
            Assert.Equal(45f, ShaderUtility.GetGlobalRotation(floorMaterial));
            Transform wall = room.Find("QHP/QHP_01");
            Assert.False(wall.gameObject.activeInHierarchy);
            Assert.Same(_squareImage, wall.GetComponent<Renderer>().sharedMaterial.mainTexture);
            RoomSceneSchemeModel record = RoomSceneInfo.Read().List.Find(item => item.Area == "DM/DM_01");
            Assert.Equal("2", Assert.Single(record.ProductList).goods_commonid);
        }

        // A mesh root as RoomSceneItemModel.InitScene leaves it: the floor group DM and the wall picture group QHP, each
        // with one area that has its own material and a PavingAreaScheme.
        static Transform BuildRoom()
        {
            Transform root = new GameObject("R7").transform;
            AddArea(root, "DM", "DM_01");
            AddArea(root, "QHP", "QHP_01");
            AppConfig.RoomSceneMeshRoot = root;
            return root;
        }

        static void AddArea(Transform root, string groupName, string name)
        {
            GameObject group = new GameObject(groupName);
            group.transform.SetParent(root);
            GameObject area = new GameObject(name);
            area.transform.SetParent(group.transform);
            Material material = new Material(Shader.Find("SYTELOR/Opaque/M"));
            material.mainTexture = new Texture2D(2, 2);
            area.AddComponent<Renderer>().sharedMaterial = material;
            area.AddComponent<PavingAreaScheme>();
        }

        // One tile laid straight (QD), on the floor product type.
        static PavingTypeItemModel PlainTile()
        {
            return new PavingTypeItemModel
            {
                product_type_id = "1", name = "Plain", shader_name = "SYTELOR/Opaque/M", method_name = "QD",
                display_channel_number = "1", thumbnail_name = "plain.png", version = "1",
                main_offset = "0,0", red_offset = "0,0", red_rotation = "0", green_offset = "0,0", green_rotation = "0",
                blue_offset = "0,0", blue_rotation = "0",
                mask_scale_times = "1,1", mask_offset = "0,0", mask_rotation = "0",
                gap_scale_times = "1,1", gap_offset = "0,0", gap_rotation = "0",
            };
        }

        static GoodsCommonItemModel Product(string id, string name, string width, string height)
        {
            return new GoodsCommonItemModel { goods_commonid = id, goods_name = name, goods_horizontal = width, goods_vertical = height };
        }
    }

    // PavingFactory writes a layout into the material from the tile sizes in mm: tiling is 800 / size per axis.
    public class PavingFactoryTests : GameTest
    {
        // QD, the plain layout (PavingManager's fallback): a square 400 tile repeats twice both ways, a 400x800 portrait
        // one twice across and once up; the gap follows the main tiling. An 800x400 colour tile keeps its tiling on a
        // square main tile (which counts as landscape) and is turned, its axes swapped, on a portrait one.
        [Theory]
        [InlineData(400f, 400f, 2f, 2f, 1f, 2f)]
        [InlineData(400f, 800f, 2f, 1f, 2f, 1f)]
        public void QdTilesTheMainAndColourTexturesBySize(float width, float height, float mainX, float mainY, float redX, float redY)
        {
            Material material = new Material(Shader.Find("SYTELOR/Opaque/MRGB"));
            TextureInfo main = new TextureInfo(new Texture2D(4, 4), width, height);
            TextureInfo red = new TextureInfo(new Texture2D(4, 4), 800f, 400f);
            TextureInfo gap = new TextureInfo(new Texture2D(4, 4));
            gap.Scale = Vector2.one;

            PavingFactory.QD(material, null, gap, main, red, null, null);

            Assert.Equal(new Vector2(mainX, mainY), material.mainTextureScale);
            Assert.Equal(new Vector2(redX, redY), ShaderUtility.GetRedScale(material));
            Assert.Equal(new Vector2(mainX, mainY), ShaderUtility.GetGapScale(material));
        }

        // Single: a square tile keeps QD's mask scale (main tiling / mask scale); an oblong one gets half the tiling of
        // its long side on both axes, so one mask covers the whole tile.
        [Theory]
        [InlineData(400f, 400f, 2f)]
        [InlineData(400f, 1600f, 0.25f)]
        public void SingleScalesTheMaskByTheLongSide(float width, float height, float maskScale)
        {
            Material material = new Material(Shader.Find("SYTELOR/Opaque/M"));
            TextureInfo main = new TextureInfo(new Texture2D(4, 4), width, height);
            TextureInfo mask = new TextureInfo(new Texture2D(4, 4));
            mask.Scale = Vector2.one;

            PavingFactory.Single(material, mask, null, main, null, null, null);

            Assert.Equal(new Vector2(maskScale, maskScale), ShaderUtility.GetMaskScale(material));
        }
    }
}
