/*
 * Renders shop items, horses and horse accessories one at a time and saves a full-screen capture
 * of each as a PNG file in the folder above Application.dataPath (or in a "nickname" subfolder
 * there). Start runs the setup and then starts only the showHorse coroutine. Every capture
 * coroutine follows the same loop: instantiate a prefab under this object, configure it for the
 * current ID, wait so it renders, copy the screen into a Texture2D, encode it to PNG, write it
 * out, then destroy the object. Files are named after the loop ID, so coroutines that share a
 * folder and an ID range overwrite each other's files.
 */
using UnityEngine;
using System.Collections;
using System.IO;



/// <summary>
/// Scene driver that passes itself to ShopGatchaItem.set as the list owner, which is why it derives
/// from HorseListBase.
/// </summary>
public class Scene_Shop3 : HorseListBase
{
    public GameObject itemPrefab_;
    public GameObject sraItemPrefab_;
    private GameContext context_;
    public GameObject horsePrefab_;
    public Camera camera_;
    public Camera camera2_;
    public GameObject shadowroll_;
    public GameObject sun_;
    /// <summary>
    /// m_min and m_max are the inclusive item ID bounds for showItem; the defaults give 4001 - 3520
    /// + 1 = 482 captures.
    /// </summary>
    public ushort m_min = 3520;
    public ushort m_max = 4001;

    // Use this for initialization
    protected override void Start()
    {
        // The context has to be fetched before loadFromAdditionalResources is called on it, and
        // the statics have to exist before any capture loop reads game data.
        context_ = GameContext.instance;
        GameStatic.createInstance();
        context_.loadFromAdditionalResources();
        // The base class field for category icons points at this scene's own GameObject.
        categoryIconObject_ = base.gameObject;
        StartCoroutine(showHorse());


    }

    /// <summary>
    /// Shows the shadowroll rig with the sun hidden and captures IDs 1 through 31. The texture
    /// suffix is the ID minus one in two digits, while the file name is the ID in three digits. For
    /// example, ID 1 loads "tack_shadowroll00" and writes "001.png".
    /// </summary>
    IEnumerator showShadowroll()
    {
        shadowroll_.gameObject.SetActive(true);
        sun_.SetActive(false);
        GameObject low = shadowroll_.transform.Find("ShadowrollLow").gameObject;

        uint itemHorseID = 1;
        while (itemHorseID < 32)
        {
            string num = string.Format("{0:D2}", itemHorseID - 1);

            Texture shadowroll = AssetBundleManager.ResourcesLoad("Skins/shadowroll/tack_shadowroll"+num) as Texture;
            low.GetComponent<Renderer>().material.mainTexture = shadowroll;


            // The half-second wait lets the new texture show up on screen before the pixels are
            // read.
            yield return new WaitForSeconds(0.5f);

            Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
            texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            texture.Apply();

            // Yielding 0 waits one frame between reading the pixels and encoding them.
            yield return 0;

            byte[] bytes = texture.EncodeToPNG();

            num = string.Format("{0:D3}", itemHorseID);
            // "/../" puts the file one folder above the data folder, and WriteAllBytes replaces
            // any file that already has that name.
            File.WriteAllBytes(Application.dataPath + "/../" + num + ".png", bytes);

            itemHorseID += 1;
        }

    }
    /// <summary>
    /// Switches to camera2_, turns and dims the sun, and then builds one fresh horse per ID from 1
    /// to 31. It hides the shadow and the jockey, stops the animation, sets the menko and bandage
    /// index to the ID, clears the shadowroll and facemark indexes, and calls callStart(0).
    /// </summary>
    IEnumerator showBandage()
    {
        camera2_.gameObject.SetActive(true);
        camera_.gameObject.SetActive(false);

        Quaternion poi = new Quaternion();
        poi = Quaternion.Euler(new Vector3(36.58f, 82.75f, 189.45f));
        sun_.transform.localRotation =poi;

        sun_.GetComponent<Light>().intensity = 0.4f;

        uint itemHorseID = 1;
        while (itemHorseID < 32)
        {

            GameObject horse = GameObject.Instantiate(horsePrefab_);
            horse.transform.parent = this.transform;
            horse.transform.localPosition=new Vector3(0f,0f,0f);

            // This local is named "transform", so it hides Component.transform. From here on in
            // the loop, "transform" means the horse_123 child, not this scene object.
            Transform transform = horse.transform.FindChild("horse_123");

            horse.transform.FindChild("horse_shadow_run02").gameObject.SetActive(false);
            Transform jockey = horse.transform.FindChild("jockey_123");
            jockey.gameObject.SetActive(false);

            HorseAccessary2 ha = transform.GetComponent<HorseAccessary2>();
            var an = transform.gameObject.GetComponent<Animation>();
            an.Stop();
            transform.transform.FindChild("horse1").gameObject.SetActive(true);
            ha.m_menko_index = (int)itemHorseID;
            ha.m_bandage_index = (int)itemHorseID;
            ha.m_shadowroll_index = 0;
            ha.m_facemark_index = 0;
            ha.callStart(0);

            // There are two half-second waits in total, with the texture allocated between them,
            // before the pixels are read.
            yield return new WaitForSeconds(0.5f);

            Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
            yield return new WaitForSeconds(0.5f);
            
            texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            texture.Apply();

            yield return 0;

            byte[] bytes = texture.EncodeToPNG();

            string num = string.Format("{0:D3}", itemHorseID);
            File.WriteAllBytes(Application.dataPath + "/../" + num + ".png", bytes);
            // Each horse is destroyed before the next ID so that only one horse is ever in the
            // captured frame.
            ObjectUtil.destroyGameObject(ref horse);

            itemHorseID += 1;
        }

    }
    /// <summary>
    /// Puts camera_ far off to the side and turns it 90 degrees. The 1-degree field of view makes
    /// the side view close to parallel. It captures IDs 496 to 499, which is four images.
    /// </summary>
    IEnumerator showMenkoSide()
    {
        camera_.transform.localPosition = new Vector3(-983.46f, 20f, 10f);
        Quaternion poi = new Quaternion();
        poi = Quaternion.Euler(new Vector3(0f, 90f, 0f));
        camera_.transform.localRotation = poi;
        camera_.near = 20f;
        camera_.far = 10000f;
        camera_.fieldOfView = 1f;
        uint itemHorseID = 496;
        while (itemHorseID < 500)
        {

            GameObject horse = GameObject.Instantiate(horsePrefab_);
            horse.transform.parent = this.transform;
            horse.transform.localPosition = new Vector3(0f, 0f, 0f);

            Transform transform = horse.transform.FindChild("horse_123");

            Transform jockey = horse.transform.FindChild("jockey_123");
            jockey.gameObject.SetActive(false);


            HorseAccessary2 ha = transform.GetComponent<HorseAccessary2>();
            transform.transform.FindChild("horse1").gameObject.SetActive(true);
            ha.m_menko_index = (int)itemHorseID;
            ha.m_bandage_index = (int)itemHorseID;
            ha.m_shadowroll_index = 0;
            ha.m_facemark_index = 0;
            ha.callStart(0);

            yield return new WaitForSeconds(0.5f);

            // GameObject.Find returns only an active object, and only the first match. The search
            // happens after the first wait, and if an ear clone is found it is deactivated before
            // the second wait and the capture.
            GameObject ear = GameObject.Find("EarLow(Clone)");
            if (ear)
            {
                ear.SetActive(false);
            }

            yield return new WaitForSeconds(0.5f);


            Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
                texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
                texture.Apply();

                yield return 0;

            byte[] bytes = texture.EncodeToPNG();

            string num = string.Format("{0:D3}", itemHorseID);
            File.WriteAllBytes(Application.dataPath + "/../" + num + ".png", bytes);
            ObjectUtil.destroyGameObject(ref horse);

            itemHorseID += 1;
        }

    }
    /// <summary>
    /// Captures menko IDs 400 to 469, which is 70 images, from a fixed camera position. It keeps
    /// the jockey visible and waits for end of frame so that rendering has finished before the
    /// read.
    /// </summary>
    IEnumerator showMenko()
    {
        camera_.transform.localPosition = new Vector3(-23.7f,22f,19f);
        uint itemHorseID = 400;
        while (itemHorseID < 470)
        {

            GameObject horse = GameObject.Instantiate(horsePrefab_);
            horse.transform.parent = this.transform;
            horse.transform.localPosition = new Vector3(0f, 0f, 0f);
            HorseAccessary2 ha = horse.transform.FindChild("horse_123").GetComponent<HorseAccessary2>();
            horse.transform.FindChild("horse_123").gameObject.GetComponent<Animation>().Stop();
            ha.m_menko_index = (int)itemHorseID;
            ha.m_bandage_index = (int)itemHorseID;
            ha.callStart(0);

            yield return new WaitForSeconds(0.5f);

            Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
            yield return new WaitForEndOfFrame();
            texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            texture.Apply();

            yield return 0;

            byte[] bytes = texture.EncodeToPNG();

            string num = string.Format("{0:D3}", itemHorseID);
            File.WriteAllBytes(Application.dataPath + "/../" + num + ".png", bytes);
            ObjectUtil.destroyGameObject(ref horse);

            itemHorseID += 1;
        }
    }
    /// <summary>
    /// Captures horses 8100 to 8587, which is 488 images, using the shop gacha item prefab. The
    /// data lookup key is the ID minus 5000, so ID 8100 looks up 3100.
    /// </summary>
    IEnumerator showHorse()
    {

        ItemHorseDataParam horseDataParam = GameContext.instance.mItemHorseDataParam;

        uint itemHorseID = 8100;
        while (itemHorseID < 8588)
        {

            GameObject obj = GameObject.Instantiate(sraItemPrefab_) as GameObject;
            obj.transform.parent = this.transform;
            obj.transform.localPosition = new Vector3(-280f, -134f, -10f);

            _NetTask.HorseData horseData;
            // When no data exists for a key, the item is still captured, just without set being
            // called, so a file is written for every ID.
            if (horseDataParam.TryGetItemHorseData(itemHorseID-5000, out horseData))
            {
                obj.GetComponent<ShopGatchaItem>().set(horseData, this);
            }

            yield return new WaitForSeconds(0.5f);
            yield return new WaitForEndOfFrame();

            Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            texture.Apply();

            yield return 0;

            byte[] bytes = texture.EncodeToPNG();
            // The file name is the plain ID with no padding, for example "8100.png".
            File.WriteAllBytes(Application.dataPath + "/../" + itemHorseID + ".png",bytes);
            // Destroying the texture releases its pixel memory on every iteration of this long
            // loop.
            UnityEngine.Object.Destroy(texture);
            ObjectUtil.destroyGameObject(ref obj);

            itemHorseID += 1;
        }

    }

    /// <summary>
    /// Works like showHorse but starts at 8050 and calls setG_icon on every item, whether or not
    /// the lookup succeeded. Its files for 8100 to 8587 have the same names as showHorse's and
    /// replace them.
    /// </summary>
    IEnumerator showHorseG()
    {

        ItemHorseDataParam horseDataParam = GameContext.instance.mItemHorseDataParam;

        uint itemHorseID = 8050;
        while (itemHorseID < 8588)
        {

            GameObject obj = GameObject.Instantiate(sraItemPrefab_) as GameObject;
            obj.transform.parent = this.transform;
            obj.transform.localPosition = new Vector3(-280f, -134f, -10f);

            _NetTask.HorseData horseData;
            if (horseDataParam.TryGetItemHorseData(itemHorseID - 5000, out horseData))
            {
                obj.GetComponent<ShopGatchaItem>().set(horseData, this);
            }

            // setG_icon runs after set, so whatever set applied is already on the item when this
            // call is made.
            obj.GetComponent<ShopGatchaItem>().setG_icon();

            yield return new WaitForSeconds(0.5f);

            Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            texture.Apply();

            yield return 0;

            byte[] bytes = texture.EncodeToPNG();
            File.WriteAllBytes(Application.dataPath + "/../" + itemHorseID + ".png", bytes);
            ObjectUtil.destroyGameObject(ref obj);

            itemHorseID += 1;
        }

    }




    /// <summary>
    /// Captures items m_min through m_max. One ObjectData is reused for every item, with the count
    /// at 0 and only the type changed each time.
    /// </summary>
    IEnumerator showItem()
    {
        _NetTask.ObjectData objData = new _NetTask.ObjectData();
        objData.mNum = 0;
        ushort itemID = m_min;
        while (itemID <= m_max)
        {

            GameObject obj = GameObject.Instantiate(itemPrefab_) as GameObject;
            obj.transform.parent=this.transform;
            obj.transform.localPosition = new Vector3(200f, 0f, -10f);
            objData.mObjectType =  itemID;
            // Logs the data object for each item ID before it is applied.
            Debug.Log(objData);

            obj.GetComponent<ShopGatchaItem>().set(objData, this);

            yield return new WaitForSeconds(0.5f);
            yield return new WaitForEndOfFrame();

            Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0,0);
            texture.Apply();

            yield return 0;

            byte[] bytes = texture.EncodeToPNG();

            File.WriteAllBytes(Application.dataPath + "/../"+itemID+".png",bytes);
            ObjectUtil.destroyGameObject(ref obj);

            itemID += 1;
        }

    }
    /// <summary>
    /// Captures nickname plates 17312 to 18997, which is 1686 images, into a "nickname" folder that
    /// is created if it does not exist.
    /// </summary>
    IEnumerator showNickNamePlate()
    {
        string directoryPath = Application.dataPath + "/../nickname/";
        if (!Directory.Exists(directoryPath))
        {
            Directory.CreateDirectory(directoryPath);
        }
        GameObject obj;
        _NetTask.ObjectData objData = new _NetTask.ObjectData();
        // The count is 1 here, where showItem uses 0.
        objData.mNum = 1;
        for (uint i = 17312; i < 18998; i++)
        {
            obj = GameObject.Instantiate(itemPrefab_) as GameObject;
            obj.transform.parent = this.transform;
            obj.transform.localPosition = new Vector3(-147f, -126f, -10f);
            // Every loop value is below 65535, so the cast to ushort keeps the exact ID.
            objData.mObjectType = (ushort)i;
            obj.GetComponent<ShopGatchaItem>().set(objData, this);

            yield return new WaitForSeconds(0.5f);

            Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            texture.Apply();

            yield return 0;

            byte[] bytes = texture.EncodeToPNG();
            // Files are named by the loop value inside the nickname folder, for example
            // "17312.png".
            File.WriteAllBytes(directoryPath + i.ToString() + ".png", bytes);
            ObjectUtil.destroyGameObject(ref obj);
        }
    }
}
