// The assets that the scenes' fields point at: blank placeholder art, the GUISkin, sounds, and the prefabs (mech,
// weapons, projectiles, damage text, move arrow). They are made once, outside every scene.
using UnityEngine;

/// <summary>
/// Builds each prefab and shared asset once, in the constructor; Scenes hands these same objects to
/// the scenes it builds.
/// </summary>
class Assets
{
    /// <summary>
    /// Order matters: customStyles[i] gets the name StyleNames[i], so removing or moving any entry,
    /// the unused ones included, shifts the index of every later style.
    /// </summary>
    public static readonly string[] StyleNames =
    {
        "slot", "ap", "body", "small text", "unused 4", "tab", "selected weapon", "menu button", "big button", "direct slot",
        "missile slot", "unused 11", "unused 12", "help", "jump", "end turn", "fire", "back", "cooldown"
    };

    public GUISkin Skin;
    public GameObject Mech, DmgText, Arrow;
    public GameObject[] PrimaryWeapons, SecondaryWeapons;

    /// <summary>
    /// DmgText must exist before MakeProjectile stores it, and the three projectiles must exist
    /// before MakeWeapons picks among them. Runtime.AssetMode stays true for the whole build.
    /// </summary>
    public Assets()
    {
        Runtime.AssetMode = true;
        Skin = new GUISkin { name = "Skin", customStyles = new GUIStyle[StyleNames.Length] };
        for (int i = 0; i < StyleNames.Length; i++) Skin.customStyles[i] = new GUIStyle { name = StyleNames[i] };
        DmgText = MakeDmgText();
        Arrow = MakeArrow();
        Mech = MakeMech();
        GameObject bullet = MakeProjectile("Bullet"), laser = MakeProjectile("Laser"), missile = MakeProjectile("Missile");
        PrimaryWeapons = MakeWeapons(Weapons.Primary(), SlotStatus.PRIMARY, bullet, laser, missile);
        SecondaryWeapons = MakeWeapons(Weapons.Secondary(), SlotStatus.SECONDARY, bullet, laser, missile);
        Runtime.AssetMode = false;
    }

    // A blank, opaque placeholder.
    public static Texture2D Texture(string name, int width, int height) { return new Texture2D(width, height) { name = name }; }

    /// <summary>
    /// Names are numbered from 0: Textures("Portrait", 4, 128, 128) gives Portrait0 to Portrait3.
    /// </summary>
    public static Texture2D[] Textures(string name, int count, int width, int height)
    {
        Texture2D[] textures = new Texture2D[count];
        for (int i = 0; i < count; i++) textures[i] = Texture(name + i, width, height);
        return textures;
    }

    /// <summary>
    /// Each call adds another AudioSource to the object, so callers keep the returned one to tell
    /// them apart.
    /// </summary>
    public static AudioSource Sound(GameObject go, string clip)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = new AudioClip(clip);
        return source;
    }

    public static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject child = new GameObject(name);
        // The parent is set first so that the offset is local to it; returning the child lets
        // calls nest.
        child.transform.parent = parent.transform;
        child.transform.localPosition = localPosition;
        return child;
    }

    static GameObject MakeDmgText()
    {
        GameObject go = new GameObject("DmgText") { tag = "DmgText" };
        go.AddComponent<TextMesh>();
        go.AddComponent<MeshRenderer>();
        go.AddComponent<DamageScript>();
        return go;
    }

    static GameObject MakeArrow()
    {
        GameObject go = new GameObject("Arrow");
        go.AddComponent<ArrowScript>();
        Child(go, "ArrowMesh", Vector3.zero).AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
        return go;
    }

    static GameObject MakeMech()
    {
        // Host.Screen finds mechs by this tag and reads MechStatsBattle and Animation from each
        // one.
        GameObject go = new GameObject("Mech") { tag = "Mech" };
        go.AddComponent<MechScript>();
        CapsuleCollider capsule = go.GetComponent<CapsuleCollider>();
        // Center 3.25 is half of height 6.5, so the capsule spans 0 to 6.5 above the mech's
        // origin.
        capsule.center = new Vector3(0, 3.25f, 0);
        capsule.radius = 2;
        capsule.height = 6.5f;
        // Freezing X and Z rotation leaves the body free to turn only about the vertical axis.
        go.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        go.AddComponent<MechStatsBattle>();
        go.AddComponent<MechAnimationController>();
        Animation animation = go.AddComponent<Animation>();
        foreach (string clip in new[] { "idle", "walk", "shooting" }) animation.AddClip(new AnimationClip { name = clip }, clip);
        Sound(go, "Destruction_explosion");
        Sound(go, "Destruction_limb");
        Child(go, "Body", new Vector3(0, 3, 0)).AddComponent<SkinnedMeshRenderer>();
        // LeftArm2 is placed relative to LeftArm1, so it sits at (-2.5 - 1, 4.5, 0) = (-3.5, 4.5,
        // 0) from the mech's origin.
        Child(Child(go, "LeftArm1", new Vector3(-2.5f, 4.5f, 0)), "LeftArm2", new Vector3(-1, 0, 0));
        Child(Child(go, "RightArm1", new Vector3(2.5f, 4.5f, 0)), "RightArm2", new Vector3(1, 0, 0));
        Child(go, "Head", new Vector3(0, 6, 0));
        Child(go, "Smoke", new Vector3(0, 5, 0)).AddComponent<ParticleEmitter>().emit = false;
        return go;
    }

    /// <summary>
    /// Not static, because it reads DmgText. Every projectile gets all the sounds, missile ones
    /// included; only the shot sound follows the name, as in Laser_shot.
    /// </summary>
    GameObject MakeProjectile(string name)
    {
        GameObject go = new GameObject(name);
        BulletScript bullet = go.AddComponent<BulletScript>();
        bullet.m_dmgText = DmgText;
        bullet.m_shootingSound = Sound(go, name + "_shot");
        bullet.m_missileLoop = Sound(go, "Missile_loop");
        bullet.m_missileExplosion = Sound(go, "Missile_explosion");
        bullet.m_directHit = new[] { Sound(go, "Direct_hit1"), Sound(go, "Direct_hit2"), Sound(go, "Direct_hit3") };
        go.AddComponent<Rigidbody>();
        go.AddComponent<CapsuleCollider>().isTrigger = true;
        go.AddComponent<MeshRenderer>();
        foreach (string child in new[] { "MF", "Explosion" })
        {
            GameObject c = Child(go, child, Vector3.zero);
            c.AddComponent<ParticleEmitter>();
            // Only the MF renderer starts enabled.
            c.AddComponent<ParticleRenderer>().enabled = child == "MF";
        }
        return go;
    }

    /// <summary>
    /// Stamps each entry with a grade, a projectile and an icon in the passed array itself, then
    /// stores it on a new GameObject named after the weapon.
    /// </summary>
    static GameObject[] MakeWeapons(WeaponStruct[] data, SlotStatus grade, GameObject bullet, GameObject laser, GameObject missile)
    {
        GameObject[] weapons = new GameObject[data.Length];
        for (int i = 0; i < data.Length; i++)
        {
            SlotType type = data[i].m_weaponType;
            data[i].m_weaponGrade = grade;
            // BALLISTIC takes the bullet, ENERGY and DIRECT take the laser, and any other type
            // takes the missile; all weapons share these three objects.
            data[i].m_projectile = type == SlotType.BALLISTIC ? bullet : type == SlotType.ENERGY || type == SlotType.DIRECT ? laser : missile;
            // Icons are named from the abbreviation, as in "AC icon".
            data[i].m_icon = Texture(data[i].m_abbrv + " icon", 128, 128);
            weapons[i] = new GameObject(data[i].m_name);
            weapons[i].AddComponent<Weapon>().m_data = data[i];
        }
        return weapons;
    }
}
