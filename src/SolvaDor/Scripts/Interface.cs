/*
 * Gathers shared presentation assets (colors, sprites, textures, materials, particle systems and
 * prefabs) into one ScriptableObject asset that code reaches through the static Instance property.
 * The first read of Instance calls Resources.Load for an asset named "Interface" and caches the
 * result, and later reads return the cached object. The enum-indexed lookups turn an enum value
 * into an array index. When the value falls outside the array they log and return null, so callers
 * must handle a null result.
 */
using UnityEngine;

/// <summary>
/// The menu entry lets the asset be created in the editor. Instance finds it only if it is saved as
/// "Interface" inside a Resources folder.
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObjects/Interface")]
public class Interface : ScriptableObject
{
    /// <summary>
    /// These initializers only seed a newly created asset. After that, the values saved in the
    /// asset through the inspector are used instead.
    /// </summary>
    [Header("Colors")]
    public Color colorRed = new Color(1f, 0.52f, 0.47f);
    public Color colorBack = new Color(0.12f, 0.34f, 0.5f, 0.4f);
    public Color colorCyan = new Color(0f, 0.84f, 0.86f);

    /// <summary>
    /// The check uses `is null`, which bypasses UnityEngine.Object's overloaded equality, so only a
    /// reference that was never assigned triggers a load. If Resources.Load finds nothing, instance
    /// stays null and the load is tried again on the next read.
    /// </summary>
    private static Interface instance;
    public static Interface Instance
    {
        get
        {
            if (instance is null)
            {
                instance = Resources.Load<Interface>("Interface");
            }

            return instance;
        }
    }

    /// <summary>
    /// Static fields are not serialized by Unity, so this sprite is shared process-wide and must be
    /// assigned from code.
    /// </summary>
    public static Sprite customSprite;

    /// <summary>
    /// GetShapeTexture indexes this array with the integer value of CAT_SHAPE, so the inspector
    /// order must follow the enum order.
    /// </summary>
    public Texture2D[] shapeTextureList;
    public Sprite[] shapeIconList;

    /// <summary>
    /// GetZoneTexture indexes this array with the integer value of CAT_ZONE, so element order must
    /// follow the enum order.
    /// </summary>
    public Texture2D[] zoneTextureList;

    public Texture2D[] ShapeList;


    public Material spriteMaterial;

    // virtual curr
    public Sprite diamondIcon;
    public Sprite goldIcon;
    public Sprite money1Icon;
    public Sprite money2Icon;
    public Sprite money3Icon;
    public Sprite money4Icon;
    public Sprite hutchIcon;
    public Sprite carrotIcon;
    public Sprite speedUpIcon;
    public Sprite noMosaicIcon;
    public Material carrotMaterial;
    public Sprite candyIcon;
    public Sprite couponIcon;
    public Sprite couponLegendaireIcon;
    public Material mushroomMaterial;
    public Material candyMaterial;
    public Material couponMaterial;
    public Sprite rabbitIcon;
    public Sprite giftIcon;
    public Material rabbitMaterial;
    public Material rabbit2DMaterial;
    public Material earMaterial;
    public Material transparentMaterial;

    [Header("Icons")]
    [SerializeField] private Sprite consumableIconSoap;
    [SerializeField] private Sprite consumableIconViagra;
    [SerializeField] private Sprite consumableIconHeal;
    [SerializeField] private Sprite consumableIconFood;
    [SerializeField] private Sprite consumableIconInverso;
    [SerializeField] private Sprite consumableIconCoffee;
    [SerializeField] private Sprite consumableIconChilliPepper;
    [SerializeField] private Sprite consumableIconDrug;
    [SerializeField] private Sprite consumableIconPoison;
    [SerializeField] private Sprite consumableIconZombie;
    [SerializeField] public Sprite consumableIconBasket;
    public Sprite noneSprite;
    public Material voidMat;

    [Header("Icons Sets")]
    [SerializeField] private Sprite setIconBed;
    [SerializeField] private Sprite setIconCarpet;
    [SerializeField] private Sprite setIconPlant;
    [SerializeField] private Sprite setIconFrame;
    [SerializeField] private Sprite setIconWall;
    [SerializeField] private Sprite setIconDresser;
    [SerializeField] private Sprite setIconGround;
    [SerializeField] private Sprite setIconLamp;

    [Header("Icons Flowers")]
    [SerializeField] private Sprite spriteTomate;
    [SerializeField] private Sprite spriteRose;
    [SerializeField] private Sprite spriteJaune;
    [SerializeField] private Sprite spriteBleu;
    [SerializeField] private Sprite spriteBlanc;
    [SerializeField] private Sprite spritePhoto;
    [SerializeField] private Sprite spriteColor;

    public Sprite[] permanentIcon;

    /// <summary>
    /// GetBulle indexes this array with the integer value of SPRITE_BULLE.
    /// </summary>
    [SerializeField] private Sprite[] bulleList;

    /// <summary>
    /// A negative value or one at or past the array length returns null after a plain log. Such
    /// values can arise when an arbitrary int is cast to the enum. Example: with 4 sprites, value 3
    /// returns the last one and value 4 returns null.
    /// </summary>
    public Sprite GetBulle(SPRITE_BULLE bulle)
    {
        if ((int)bulle >= bulleList.Length || bulle < 0)
        {
            Debug.Log("GetBulle " + bulle);
            return null;
        }
        return bulleList[(int)bulle];
    }

    /// <summary>
    /// This works the same way as GetBulle but logs an error when out of range.
    /// CatModel.ApplyMaterials only calls it for shapes other than INVALID and NONE.
    /// </summary>
    public Texture2D GetShapeTexture(CAT_SHAPE shape)
    {
        if ((int)shape >= shapeTextureList.Length || shape < 0)
        {
            Debug.LogError("GetTextureShape out of range " + shape);
            return null;
        }
        return shapeTextureList[(int)shape];
    }

    /// <summary>
    /// An out-of-range zone logs an error and returns null. CatModel.ApplyMaterials tolerates a
    /// null result and then clears the zone texture.
    /// </summary>
    public Texture2D GetZoneTexture(CAT_ZONE zone)
    {
        if ((int)zone >= zoneTextureList.Length || zone < 0)
        {
            Debug.LogError("GetTextureZone out of range " + zone);
            return null;
        }
        return zoneTextureList[(int)zone];
    }

    [Header("FX")]
    public ParticleSystem psHeal;
    public ParticleSystem psHoly;
    public ParticleSystem psShiny;
    public ParticleSystem psCoin;
    public ParticleSystem psHeartExpose;
    public ParticleSystem psHeartEmit;
    public ParticleSystem psSleeping;
    public ParticleSystem psExplode;
    public ParticleSystem psReadyForSex;
    public ParticleSystem psZombieDirt;
    public ParticleSystem psSickEffect;
    public ParticleSystem psShitSmoke;
    public ParticleSystem psVomit;
    public ParticleSystem psBloodGrowing;
    public ParticleSystem psSmoke;
    public ParticleSystem psCarrotSlpatWide;
    public ParticleSystem psWash;
    public ParticleSystem psMagicCharge;
    public ParticleSystem psNukeColored;
    public ParticleSystem psConfettiBlast;
    public ParticleSystem psConfettiBlastBlue;
    public ParticleSystem psSmokeExplosionWhite;
    public ParticleSystem psCartoonyBodySlam;
    public ParticleSystem psMagicMissilesSoftBlue;
    public ParticleSystem psCandyWin;
    public ParticleSystem psCandyLose;
    public ParticleSystem psNovaLightningBlue;
    public ParticleSystem psHitFox;

    [Header("Icons Model Prefabs")]
    public GameObject shitPrefab;
    public GameObject coinPrefab;
    public CatModel catPrefab;

    [Header("Find a header name")]
    public GameObject wings;
    public GameObject torus;
    public Sprite[] sexPositions;

    public GameObject king;
    public GameObject star;
    public GameObject vortex;
}
