/*
 * Drives the in-scene view of one Cat. It copies the cat's appearance onto materials and
 * blendshapes, keeps the model at a fixed world size, and runs a state machine whose current
 * CAT_STATE selects an Animator cross-fade. SetState is where state changes happen: it rearms the
 * alarm deadline, runs exit handling for the state being left, stores the new state and triggers
 * the animation. Update polls that alarm each frame so timed states end on their own, and once per
 * unscaled second it resizes the cat while it is in the field. Init must run before anything that
 * reads Cat.
 */
using System;
using UnityEngine;

public class CatModel : MonoBehaviour
{
    const bool debug = false;

    public Cat Cat;
    public Texture3D texture;
    public Animator animator;

    /// <summary>
    /// This field is not serialized, so it must be assigned from code before BecameTomb runs, or
    /// Instantiate receives no prefab.
    /// </summary>
    [NonSerialized] public GameObject tombPrefab;
    [SerializeField] private GameObject tombModel;
    [NonSerialized] public Vector3 destination;
    /// <summary>
    /// Reset to 0 both when leaving TAKING and in Release.
    /// </summary>
    [NonSerialized] private float takenRotate;

    [NonSerialized] private float alarmShit = -1;
    [NonSerialized] private float shitDelay = 0.2f;

    public SkinnedMeshRenderer skinnedMeshBody;
    public SkinnedMeshRenderer skinnedMeshHead;
    public SkinnedMeshRenderer skinnedMeshLegs;
    public SkinnedMeshRenderer skinnedMeshBalls;
    public SkinnedMeshRenderer[] skinnedMeshTails;
    public SkinnedMeshRenderer skinnedMeshEyes;
    public SkinnedMeshRenderer skinnedMeshTruffe;
    public SkinnedMeshRenderer skinnedMeshSurcils;
    public GameObject[] Tails;
    public GameObject Testiboules;

    [SerializeField] private Transform selection;
    [SerializeField] public MenuBar menuBar;
    /// <summary>
    /// This link is two-way. Exit handling and Destroy clear the partner's back-reference before
    /// changing the partner's state, so the partner's own exit handling finds no partner and does
    /// not call back here.
    /// </summary>
    private CatModel partenaire;

    [NonSerialized] private double previousAge = -1;
    /// <summary>
    /// Holds the next unscaled time at which Update1Sec runs. The initial -1 makes the first Update
    /// in the field fire it at once.
    /// </summary>
    [NonSerialized] private float alarmSec = -1;
    public bool inField = true;
    /// <summary>
    /// Holds the Time.time deadline set by SetState. With the default delay of float.MaxValue, the
    /// sum rounds to float.MaxValue, so `alarm &lt; Time.time` never becomes true and the state has
    /// no timeout.
    /// </summary>
    [NonSerialized] public float alarm = -1;

    [SerializeField] public Transform model;
    public Material material;
    public Material eyesMaterial;
    public Material truffeMaterial;

    /// <summary>
    /// Target world-space scale for adult cats, as applied by UpdateSize.
    /// </summary>
    public const float CAT_SIZE = 0.8f;

    public CAT_STATE State;
    /// <summary>
    /// Tracks the last animation actually played, separately from State. Starting at INVALID lets
    /// the first real state play its clip.
    /// </summary>
    private CAT_STATE previousState = CAT_STATE.INVALID;

    /// <summary>
    /// The `!animator` test uses Unity's bool conversion, so a destroyed Animator also falls back
    /// to the one on model.
    /// </summary>
    public void Init(Cat cat)
    {
        Cat = cat;

        if (!animator && model)
            animator = model.GetComponent<Animator>();
    }

    /// <summary>
    /// Resetting localScale to one first makes lossyScale.x equal to the parents' combined scale.
    /// Adults then get CAT_SIZE divided by it: with a parent scale of 2, localScale becomes 0.4 and
    /// the world size is 0.8. In MENU the divisor is 1, so localScale is 0.8 whatever the parents.
    /// Children keep scale one and are snapped to y = 0 unless held or in the menu.
    /// </summary>
    public void UpdateSize()
    {
        transform.localScale = Vector3.one;
        float scale = transform.lossyScale.x;

        if (State == CAT_STATE.MENU)
            scale = 1;

        if (Cat.IsChild)
        {
            if (State != CAT_STATE.TAKING && State != CAT_STATE.MENU)
            {
                Vector3 pos = transform.localPosition;
                pos.y = 0;
                transform.localPosition = pos;
            }
        }
        else
        {
            transform.localScale = Vector3.one * CAT_SIZE / scale;
        }

        previousAge = Cat.Age;
    }

    public void Refresh()
    {
            Debug.Log("CatModel.Refresh()");

        ApplyMaterials();
        ApplyBlendshapes();
    }

    /// <summary>
    /// destination must already be set. The cat faces it and gets a walking alarm of 3 to 10
    /// seconds.
    /// </summary>
    public void MoveRandom()
    {
        transform.LookAt(destination, Vector3.up);
        SetState(CAT_STATE.WALKING, UnityEngine.Random.Range(3f, 10f));
    }

    public bool IsObjective(bool remove = false)
    {
        if (Cat.IsLocked) return false;
        return false;
    }

    /// <summary>
    /// Enters DEAD with a 10-second alarm. When it expires, Update calls BecameTomb.
    /// </summary>
    public void Kill(bool withBlood)
    {
        SetState(CAT_STATE.DEAD, 10);
    }

    /// <summary>
    /// The alarm is rearmed before the equality check. Calling with the current state therefore
    /// only changes the timeout, without rerunning exit handling or the animation.
    /// </summary>
    public void SetState(CAT_STATE value, float delay = float.MaxValue)
    {
        Debug.Log($"CatModel.SetState({value})");

        alarm = Time.time + delay;
        if (State == value)
            return;

        // This switch acts on the state being left, because State has not been overwritten yet.
        switch (State)
        {
            // The partner is sent walking with no timeout. This side keeps its own partenaire
            // reference here.
            case CAT_STATE.FUCK:
                if (partenaire != null)
                {
                    partenaire.partenaire = null;
                    partenaire.SetState(CAT_STATE.WALKING, float.MaxValue);
                }
                break;
            case CAT_STATE.TAKING:
                // Keeps only the yaw of a held cat, dropping any pitch and roll.
                Vector3 angles = transform.eulerAngles;
                transform.rotation = Quaternion.Euler(0, angles.y, 0);
                takenRotate = 0;
                break;
            case CAT_STATE.SEDUCE:
                // Moving from SEDUCE straight into FUCK keeps the pair. Any other next state
                // breaks the link on both sides.
                if (value != CAT_STATE.FUCK)
                {
                    if (partenaire != null)
                    {
                        partenaire.partenaire = null;
                        partenaire = null;
                    }
                }
                break;
            case CAT_STATE.HIDE:
                // Only the model comes back. The selection ring and menu bar that HIDE turned off
                // stay hidden until Select is called.
                if (model.gameObject != null)
                {
                    model.gameObject.SetActive(true);
                }
                break;
            case CAT_STATE.EAT:
                break;
            case CAT_STATE.SLEEP:
                break;
            case CAT_STATE.SHIT:
                break;
            case CAT_STATE.PUKE:
                break;
            case CAT_STATE.SIT:
                break;
            case CAT_STATE.FORCE:
                break;
            case CAT_STATE.SHOT:
                break;
            default:
                break;
        }

        State = value;

        UpdateAnimation(value);
    }

    /// <summary>
    /// Nothing plays when there is no animator, when the state equals the last clip played, or when
    /// the animator's object is inactive. In the inactive case previousState is not updated, so the
    /// same state can still play once the object is active again.
    /// </summary>
    private void UpdateAnimation(CAT_STATE state)
    {
        if (!animator)
            return;

        if (state == previousState || !animator.gameObject.activeInHierarchy)
            return;
        previousState = state;
        Debug.Log("UpdateAnimation " + state);
        switch (state)
        {
            case CAT_STATE.MENU:
                // MENU and SIT each pick one of two sit clips with a 50/50 chance.
                animator.CrossFade(UnityEngine.Random.value > 0.5f ? "Sit" : "Sit2", 0.2f);
                break;
            case CAT_STATE.IDLE:
                // The integer Range(0, 2) yields 0 or 1, and both branches play "Idle".
                switch (UnityEngine.Random.Range(0, 2))
                {
                    case 0:
                        animator.CrossFade("Idle", 0.2f);
                        break;
                    case 1:
                        animator.CrossFade("Idle", 0.2f);
                        break;
                }
                break;
            case CAT_STATE.SHIT:
                animator.CrossFade("SHIT", 0.2f);
                break;
            case CAT_STATE.PUKE:
                animator.CrossFade("VOMI", 0.2f);
                break;
            case CAT_STATE.SIT:
                animator.CrossFade(UnityEngine.Random.value > 0.5f ? "Sit" : "Sit2", 0.2f);
                break;
            case CAT_STATE.FORCE:
                animator.CrossFade("FORCE", 0.2f);
                break;
            case CAT_STATE.SHOT:
                animator.CrossFade("SHOTTARGET", 0.2f);
                break;
            case CAT_STATE.BUZZ:
                animator.CrossFade("BUZZIDLE", 0.2f);
                break;
            case CAT_STATE.READ:
                animator.CrossFade("READ", 0.2f);
                break;
            case CAT_STATE.BEAUTY:
                animator.CrossFade("BEAUTY", 0.2f);
                break;
            case CAT_STATE.GAME:
                animator.CrossFade("GAME", 0.2f);
                break;
            case CAT_STATE.WALKING:
                animator.CrossFade("Walk2", 0.2f);
                break;
            case CAT_STATE.SEDUCE:
                animator.CrossFade("SEDUCTION", 0.2f);
                break;
            case CAT_STATE.DEAD:
                animator.CrossFade("DEAD", 0.2f);
                break;
            case CAT_STATE.ANGE:
                animator.CrossFade("ANGE", 0.2f);
                break;
            case CAT_STATE.POSE:
                // Range(0, 3) yields 0, 1 or 2, picking one of three pose clips with a longer
                // 0.5-second blend.
                int r = UnityEngine.Random.Range(0, 3);
                switch (r)
                {
                    case 0:
                        animator.CrossFade("POSE_1", 0.5f);
                        break;
                    case 1:
                        animator.CrossFade("POSE_2", 0.5f);
                        break;
                    case 2:
                        animator.CrossFade("POSE_3", 0.5f);
                        break;
                }
                break;
            case CAT_STATE.MUTATION:
                animator.CrossFade("MUTATION", 0.2f);
                break;
            case CAT_STATE.FUCK:
                animator.CrossFade("Cat_Hug_1", 0.2f);
                break;
            case CAT_STATE.EAT:
                animator.CrossFade("Cat_Eat", 0.2f);
                break;
            case CAT_STATE.TAKING:
                animator.CrossFade("grab", 0.2f);
                break;
            case CAT_STATE.SLEEP:
                animator.CrossFade("SLEEP", 0.5f);
                break;
            case CAT_STATE.HIDE:
                // HIDE plays no clip and instead turns off the model, selection ring and menu bar.
                // Update turns the model back on when the alarm expires.
                model.gameObject.SetActive(false);
                selection.gameObject.SetActive(false);
                menuBar.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Kill's 10-second alarm leads here from Update. SetState then finds State already DEAD, so it
    /// only rearms the alarm to float.MaxValue, which stops Update from creating another tomb on
    /// the next frame.
    /// </summary>
    public void BecameTomb()
    {
        SetState(CAT_STATE.DEAD, float.MaxValue);

        // The tomb is parented to this transform, so the random yaw applied next also turns the
        // tomb.
        tombModel = Instantiate(tombPrefab, transform.position, transform.rotation, transform);
        tombModel.transform.localPosition = new Vector3(0, 1.6f, 0);
        transform.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(-45f, 45f), 0);
        model.gameObject.SetActive(false);
    }

    public void Apply()
    {
        ApplyMaterials();
        ApplyBlendshapes();
    }

    /// <summary>
    /// The sign of Morpho picks which blendshape of each pair is used, and the magnitude times 100
    /// gives the weight. Example: 0.3 sets body 0, head 4 and legs 0 to 30 and their partners to 0.
    /// A value of -0.5 sets body 1, head 5 and legs 1 to 50. A Morpho of 0 gives all zeros.
    /// </summary>
    public void ApplyBlendshapes()
    {
        float value;
        if (Cat.Apparence.Morpho > 0)
        {
            value = 100f * Cat.Apparence.Morpho;
            skinnedMeshBody.SetBlendShapeWeight(0, value);
            skinnedMeshBody.SetBlendShapeWeight(1, 0);

            skinnedMeshHead.SetBlendShapeWeight(4, value);
            skinnedMeshHead.SetBlendShapeWeight(5, 0);

            skinnedMeshLegs.SetBlendShapeWeight(0, value);
            skinnedMeshLegs.SetBlendShapeWeight(1, 0);
        }
        else
        {
            value = -100f * Cat.Apparence.Morpho;
            skinnedMeshBody.SetBlendShapeWeight(0, 0);
            skinnedMeshBody.SetBlendShapeWeight(1, value);

            skinnedMeshHead.SetBlendShapeWeight(4, 0);
            skinnedMeshHead.SetBlendShapeWeight(5, value);

            skinnedMeshLegs.SetBlendShapeWeight(0, 0);
            skinnedMeshLegs.SetBlendShapeWeight(1, value);
        }

        // Only the tail whose index equals Apparence.Tail is shown. An index outside the array
        // leaves every tail hidden.
        for (int t = 0; t < Tails.Length; t++)
        {
            Tails[t].SetActive(t == Cat.Apparence.Tail);
        }
        Testiboules.SetActive(Cat.Apparence.Male);
    }

    /// <summary>
    /// Returns true only when the item is non-null, CanApply accepts it and the effect has been
    /// applied. A null item is logged as an error.
    /// </summary>
    public bool BeginApply(Item item)
    {
        if (item == null)
        {
            Debug.LogError("Cannot eat NULL item");
            return false;
        }

        if (!CanApply(item))
            return false;

        ApplyEffect(item);

        return true;
    }

    private void ApplyEffect(Item item)
    {
        if (item.IsEat())
        {
            SetState(CAT_STATE.EAT, 2f);
        }

        SetState(CAT_STATE.IDLE, 2f);
    }

    public bool CanApply(Item item)
    {
        return false;
    }

    /// <summary>
    /// Reading Renderer.material yields a per-renderer instance. The clone made here is then
    /// assigned to body, head, legs, balls and every tail so that they share one color. The nose
    /// and eyes each get their own copy, and all copies are made only once because the fields stay
    /// set afterwards.
    /// </summary>
    private void ApplyMaterials()
    {
        Debug.Log("ApplyMaterials()");

        if (material == null)
        {
            Debug.Log("NULL Mat");
            material = new Material(skinnedMeshBody.material);
            skinnedMeshBody.material = material;
            skinnedMeshHead.material = material;
            skinnedMeshLegs.material = material;
            skinnedMeshBalls.material = material;
            for (int i = 0; i < skinnedMeshTails.Length; i++)
            {
                skinnedMeshTails[i].material = material;
            }
        }

        if (!truffeMaterial)
        {
            truffeMaterial = new Material(skinnedMeshTruffe.material);
            skinnedMeshTruffe.material = truffeMaterial;
        }

        if (!eyesMaterial)
        {
            eyesMaterial = new Material(skinnedMeshEyes.material);
            skinnedMeshEyes.material = eyesMaterial;
        }

        material.color = Cat.GetColor(Cat.Apparence.Color);
        // The property names used here must exist in the assigned shader for these values to take
        // effect.
        material.SetFloat("_BaseRatio", Cat.Apparence.BaseRatio);

        if (material == null)
        {
            Debug.LogError("ApplyMaterials: material is null");
        }
        else if (Interface.Instance == null)
        {
            Debug.LogError("ApplyMaterials: Interface.Instance is null");
            material.SetTexture("_ZoneShape", null);
        }
        else
        {
            if (Cat == null || Cat.Apparence == null)
            {
                Debug.LogError("ApplyMaterials: Cat or Cat.Apparence is null");
                material.SetTexture("_ZoneShape", null);
            }
            else
            {
                // Any exception or null result from the zone lookup is logged. _ZoneShape then
                // receives null, which clears a texture left over from an earlier appearance.
                Texture zoneTex = null;
                try
                {
                    zoneTex = Interface.Instance.GetZoneTexture(Cat.Apparence.Zone);
                }
                catch (Exception ex)
                {
                    Debug.LogError("ApplyMaterials: GetZoneTexture threw: " + ex);
                }

                if (zoneTex == null)
                    Debug.LogWarning("ApplyMaterials: zone texture is null for zone " + Cat.Apparence.Zone);

                material.SetTexture("_ZoneShape", zoneTex);
            }
        }
        material.SetColor("_DetailColor", Cat.GetColor(Cat.Apparence.TruffeColor));

        // INVALID and NONE clear both the shape alpha and the texture. Any other shape uses its
        // alpha and the texture from Interface.
        if (Cat.Apparence.Shape != CAT_SHAPE.INVALID && Cat.Apparence.Shape != CAT_SHAPE.NONE)
        {
            material.SetFloat("_ShapeAlpha", Cat.Apparence.ShapeAlpha);
            material.SetTexture("_TexShape", Interface.Instance.GetShapeTexture(Cat.Apparence.Shape));
        }
        else
        {
            material.SetFloat("_ShapeAlpha", 0);
            material.SetTexture("_TexShape", null);
        }

        truffeMaterial.SetColor("_Color", Cat.GetColor(Cat.Apparence.TruffeColor));
        eyesMaterial.SetColor("_FresnelColor", Cat.GetColor(Cat.Apparence.EyesColor));
    }

    /// <summary>
    /// The selection ring and menu bar toggle together. When selecting, the menu bar is pointed at
    /// this model before Back is called on it.
    /// </summary>
    public void Select(bool select)
    {
        selection.gameObject.SetActive(select);
        menuBar.gameObject.SetActive(select);
        if (select)
        {
            menuBar.catModel = this;
            menuBar.Back();
        }
    }

    public void Take()
    {
        // The cat stays in TAKING with no timeout until Release.
        SetState(CAT_STATE.TAKING, float.MaxValue);
    }
    /// <summary>
    /// The idle state is set before resizing, so UpdateSize applies normal rules rather than the
    /// TAKING exemption that keeps children off the ground. The cat is put back at y = 0, and the
    /// model's local offset and rotation are reset.
    /// </summary>
    public void Release()
    {
        takenRotate = 0;
        SetState(CAT_STATE.IDLE, UnityEngine.Random.Range(5f, 10f));
        transform.localPosition = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);
        model.transform.localRotation = Quaternion.identity;
        model.transform.localPosition = Vector3.zero;

        // avoid weird sizes
        UpdateSize();
    }

    private bool CheckFuck() 
    {
        float distance;
        GetNearestCat(out distance);
        return false;
    }

    private CatModel GetNearestCat(out float distance)
    {
        distance = float.MaxValue;
        return null;
    }

    /// <summary>
    /// Uses activeInHierarchy, so the result is also false when a parent of the ring is inactive or
    /// when no ring is assigned.
    /// </summary>
    public bool Selected()
    {
        if (!selection)
            return false;
        return selection.gameObject.activeInHierarchy;
    }

    /// <summary>
    /// MENU skips everything. The resize tick uses unscaled time and keeps running at a time scale
    /// of 0, while the state alarms use Time.time and pause with the game.
    /// </summary>
    void Update()
    {
        if (State == CAT_STATE.MENU)
            return;

        if (inField)
        {
            if (alarmSec < Time.unscaledTime)
            {
                Update1Sec();
                alarmSec = Time.unscaledTime + 1;
            }
        }

        switch (State)
        {
            case CAT_STATE.IDLE:
                break;
            case CAT_STATE.SLEEP:
                break;
            case CAT_STATE.POSE:
            case CAT_STATE.PUKE:
                {
                    // When the alarm of a pose or puke expires, the cat returns to IDLE with a
                    // 0.5-second alarm.
                    if (alarm < Time.time)
                    {
                        SetState(CAT_STATE.IDLE, 0.5f);
                    }
                    break;
                }
            case CAT_STATE.DEAD:
                {
                    if (alarm < Time.time)
                    {
                        BecameTomb();
                    }
                    break;
                }
            case CAT_STATE.SHOT:
                {
                    var anim = animator.GetCurrentAnimatorStateInfo(0);
                    break;
                }
            case CAT_STATE.EAT:
                break;
            case CAT_STATE.TAKING:
                break;
            case CAT_STATE.WALKING:
                if (!inField)
                    return;
                break;
            case CAT_STATE.SEDUCE:

                break;
            case CAT_STATE.FUCK:

                break;
            case CAT_STATE.SHIT:

                break;
            case CAT_STATE.SIT:

                break;
            case CAT_STATE.FORCE:

                break;
            case CAT_STATE.BUZZ:

                break;

            case CAT_STATE.BEAUTY:
                break;
            case CAT_STATE.GAME:
                break;
            case CAT_STATE.READ:
                break;
            case CAT_STATE.ANGE:
                break;
            case CAT_STATE.MUTATION:
                break;

            case CAT_STATE.MENU:
                break;
            case CAT_STATE.HIDE:
                // On expiry the model is shown again and the cat idles with no timeout. SetState's
                // HIDE exit also re-enables the model.
                if (alarm < Time.time)
                {
                    model.gameObject.SetActive(true);
                    SetState(CAT_STATE.IDLE, float.MaxValue);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Dead cats are not resized, so the tomb keeps the scale it had when created.
    /// </summary>
    void Update1Sec()
    {
        if (State != CAT_STATE.DEAD)
            UpdateSize();
    }

    /// <summary>
    /// Clears the partner link on both sides and sends the partner walking. Destroy(gameObject,
    /// delay) then resolves to UnityEngine.Object.Destroy, which removes the object after delay
    /// seconds.
    /// </summary>
    public void Destroy(float delay = 0)
    {
        if (partenaire != null)
        {
            partenaire.partenaire = null;
            partenaire.SetState(CAT_STATE.WALKING, float.MaxValue);
            partenaire = null;
        }
        Destroy(gameObject, delay);
    }

    public void ForeTPose()
    {
        // Get all active SkinnedMeshRenderers including children
        SkinnedMeshRenderer[] skinnedRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();

        // Loop through all SkinnedMeshRenderers and bake their meshes in the current pose
        for (int i = 0; i < skinnedRenderers.Length; i++)
        {
            SkinnedMeshRenderer smr = skinnedRenderers[i];
            Mesh bakedMesh = new Mesh();
            smr.BakeMesh(bakedMesh);
        }
    }

    bool CheckItem()
    {
        return true;
    }
}
