// What the scenes MainMenu, Lobby and Game held, built as the scripts look it up.
using UnityEngine;

/// <summary>
/// Builds each scene's objects from the one Assets instance; every builder starts with a fresh main
/// camera that holds the sounds and the scene's scripts.
/// </summary>
class Scenes
{
    readonly Assets m_assets;
    readonly bool m_classicLobby;

    // The level: 2x2 map parts of 4x4 tiles; a raised tile with a ramp up to it, and a one-tile building.
    public static readonly Vector2 RaisedTile = new Vector2(3, 5), RampTile = new Vector2(3, 4), BuildingTile = new Vector2(6, 2);

    /// <summary>
    /// Only registers the builders as callbacks; no scene object is made here.
    /// </summary>
    public Scenes(Assets assets, bool classicLobby)
    {
        m_assets = assets;
        m_classicLobby = classicLobby;
        Runtime.RegisterScene("MainMenu", MainMenu);
        Runtime.RegisterScene("Lobby", Lobby);
        Runtime.RegisterScene("Game", Game);
    }

    GameObject MainCamera()
    {
        // Camera.main finds the camera by this tag.
        GameObject go = new GameObject("Main Camera") { tag = "MainCamera" };
        go.AddComponent<Camera>();
        // Each sound is a separate AudioSource on the camera.
        SoundHandler sounds = go.AddComponent<SoundHandler>();
        sounds.m_cancel = Assets.Sound(go, "cancel");
        sounds.m_cantDo = Assets.Sound(go, "cantDo");
        sounds.m_select = Assets.Sound(go, "select");
        sounds.m_jump = Assets.Sound(go, "jump");
        sounds.m_jumpLanding = Assets.Sound(go, "jumpLanding");
        sounds.m_installWeapon = Assets.Sound(go, "installWeapon");
        sounds.m_yellowWarning = Assets.Sound(go, "yellowWarning");
        sounds.m_redWarning = Assets.Sound(go, "redWarning");
        sounds.m_shootingMenuOpen = Assets.Sound(go, "shootingMenuOpen");
        sounds.m_shootingMenuClose = Assets.Sound(go, "shootingMenuClose");
        return go;
    }

    void MainMenu()
    {
        MainMenuGUI menu = MainCamera().AddComponent<MainMenuGUI>();
        menu.m_bgrnd = Assets.Texture("MenuBackground", 1600, 800);
        menu.m_title = Assets.Texture("Title", 512, 128);
        menu.m_buttonBgrnd = Assets.Texture("ButtonBackground", 256, 128);
        menu.m_skin = m_assets.Skin;
    }

    void Lobby()
    {
        GameObject camera = MainCamera();
        if (m_classicLobby)
        {
            camera.AddComponent<LobbyGUI>().m_mech = m_assets.Mech;
        }
        else
        {
            LobbyGUINew lobby = camera.AddComponent<LobbyGUINew>();
            lobby.m_mech = m_assets.Mech;
            lobby.m_skin = m_assets.Skin;
            // Seven textures, LobbyMech0 to LobbyMech6, are made, then slot 0 is replaced, leaving
            // the background at 0 and LobbyMech1 to LobbyMech6 after it.
            lobby.m_textures = Assets.Textures("LobbyMech", 7, 300, 900);
            lobby.m_textures[0] = Assets.Texture("LobbyBackground", 1600, 800);
            lobby.m_weaponIconTextures = Assets.Textures("LobbyIcon", 5, 128, 128);
        }
        WeaponList list = camera.AddComponent<WeaponList>();
        list.PrimaryWeapons = m_assets.PrimaryWeapons;
        list.SecondaryWeapons = m_assets.SecondaryWeapons;
    }

    void Game()
    {
        GameObject camera = MainCamera();
        camera.AddComponent<CameraMovement>();
        camera.AddComponent<PlayerData>();
        camera.AddComponent<ControlObject>();
        camera.AddComponent<MovementControl>().m_arrow = m_assets.Arrow;
        ActionGUI gui = camera.AddComponent<ActionGUI>();
        gui.m_skin = m_assets.Skin;
        gui.m_mechGUITextures = Assets.Textures("Portrait", 4, 128, 128);
        gui.m_aimingGUITextures = Assets.Textures("Aiming", 15, 400, 512);
        gui.m_bottomGUITextures = Assets.Textures("Bottom", 8, 200, 150);
        gui.m_weaponIconTextures = Assets.Textures("WeaponIcon", 5, 128, 128);
        gui.m_dmgGUITextures = Assets.Textures("MechInfo", 8, 256, 512);
        camera.AddComponent<ShootingScript>().m_dmgText = m_assets.DmgText;
        camera.AddComponent<DebugGUI>();
        // These are three separate RotatableGuiItem components, with the textures Dial0, Dial1 and
        // Dial2.
        for (int i = 0; i < 3; i++) camera.AddComponent<RotatableGuiItem>().texture = Assets.Texture("Dial" + i, 128, 128);

        new GameObject("Level") { tag = "Level" }.AddComponent<LevelData>();
        // 2 by 2 parts of 4 by 4 tiles give tiles 0 to 7 on each axis.
        for (int px = 0; px < 2; px++)
            for (int py = 0; py < 2; py++)
                MapPart(px, py);
        Building();
        GroundPlane();
    }

    // Height of a tile's corners in mesh space: the ramp rises toward +Y (the mesh's -y).
    static float CornerHeight(int x, int y, bool farSide)
    {
        // The Vector2 floats are compared with the int tile coordinates: (3,5) has every corner at
        // 4, (3,4) has its far edge at 4 and its near edge at 0, and all other tiles are at 0.
        if (x == RaisedTile.x && y == RaisedTile.y) return 4;
        if (x == RampTile.x && y == RampTile.y) return farSide ? 4 : 0;
        return 0;
    }

    // A map part of 32x32 at world (16 + 32 px, 16 + 32 py): 16 tile children whose mesh is one 8x8 tile in the
    // part's mesh space (x and y across, z up, world z = -y), and one child whose mesh covers the whole part.
    void MapPart(int px, int py)
    {
        GameObject part = new GameObject("MapPart" + px + py) { tag = "Ground" };
        // Part centres: px 1, py 0 gives (48, 0, 16), and each part spans 32 around its centre.
        part.transform.position = new Vector3(16 + 32 * px, 0, 16 + 32 * py);
        part.AddComponent<GridScript>();
        part.AddComponent<MaterialContainer>().m_material = new Material(Shader.Find("Particles/Additive"));
        Vector3[] all = new Vector3[64];
        int[] triangles = new int[96];
        for (int tx = 0; tx < 4; tx++)
            for (int ty = 0; ty < 4; ty++)
            {
                // These are level-wide tile coordinates, e.g. px 1 with tx 2 gives x 6.
                int x = px * 4 + tx, y = py * 4 + ty;
                // cx runs -12, -4, 4, 12 as tx rises, and cy runs 12 down to -12 as ty rises; tile
                // 0 spans -16 to -8.
                float cx = -12 + 8 * tx, cy = 12 - 8 * ty;
                // Far corners take the low-y mesh edge. The ramp (3,4) has cy 12, so its edge at
                // mesh y 8 is at height 4, where it meets the raised tile. Its edge at y 16 is at
                // 0, on the part border next to tile (3,3).
                float near = CornerHeight(x, y, false), far = CornerHeight(x, y, true);
                // From the corner of least x and y around: (xmin, ymin), (xmax, ymin), (xmax, ymax), (xmin, ymax).
                Vector3[] v =
                {
                    new Vector3(cx - 4, cy - 4, far), new Vector3(cx + 4, cy - 4, far),
                    new Vector3(cx + 4, cy + 4, near), new Vector3(cx - 4, cy + 4, near)
                };
                // This is the tile's base vertex in the combined arrays: tx 1, ty 2 gives 24, with
                // its indices starting at 36.
                int n = (tx * 4 + ty) * 4;
                for (int i = 0; i < 4; i++) all[n + i] = v[i];
                int[] quad = { n, n + 1, n + 2, n, n + 2, n + 3 };
                quad.CopyTo(triangles, (tx * 4 + ty) * 6);
                // Each tile child also gets its own four-vertex mesh with indices 0 to 3, named by
                // level-wide coordinates.
                Mesh mesh = new Mesh { name = "Tile", vertices = v, triangles = new[] { 0, 1, 2, 0, 2, 3 } };
                Assets.Child(part, "Tile" + x + "_" + y, Vector3.zero).AddComponent<MeshFilter>().sharedMesh = mesh;
            }
        Assets.Child(part, "Terrain", Vector3.zero).AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "Terrain", vertices = all, triangles = triangles };
    }

    void Building()
    {
        GameObject building = new GameObject("Building") { tag = "Building" };
        // Centre of tile (6,2): 8 * 6 + 4 = 52 and 8 * 2 + 4 = 20, because tile x covers 8x to 8x
        // + 8.
        building.transform.position = new Vector3(8 * BuildingTile.x + 4, 0, 8 * BuildingTile.y + 4);
        building.AddComponent<BuildingScript>();
        GameObject block = Assets.Child(building, "Block", Vector3.zero);
        Vector3[] v = new Vector3[8];
        // Bit 0 picks x, bit 1 picks y and bit 2 picks z for a corner of an 8 by 8 by 4 box: i 5
        // is (4, -4, 4).
        for (int i = 0; i < 8; i++) v[i] = new Vector3((i & 1) == 0 ? -4 : 4, (i & 2) == 0 ? -4 : 4, (i & 4) == 0 ? 0 : 4);
        // Of the eight vertices, only the top four, 4 to 7, are used, as one square at mesh height
        // 4.
        block.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "Block", vertices = v, triangles = new[] { 4, 5, 7, 4, 7, 6 } };
        block.AddComponent<MeshRenderer>();
        GameObject collider = Assets.Child(building, "Collider", Vector3.zero);
        // 270 degrees about X turns the mesh's z into height and its y into -z: (4, -4, 4) becomes
        // (4, 4, 4).
        collider.transform.localRotation = Quaternion.AngleAxis(270, new Vector3(1, 0, 0));
        collider.AddComponent<MeshCollider>().sharedMesh = block.GetComponent<MeshFilter>().sharedMesh;
    }

    // The flat collider on layer 9 that facing drags and camera pans use.
    static void GroundPlane()
    {
        // Layer 9 means a raycast mask needs bit 1 << 9, which is 512. The plane is 2000 by 2000
        // at height 0.
        GameObject plane = new GameObject("GroundPlane") { layer = 9 };
        plane.AddComponent<MeshCollider>().sharedMesh = new Mesh
        {
            name = "Plane",
            vertices = new[] { new Vector3(-1000, 0, -1000), new Vector3(1000, 0, -1000), new Vector3(1000, 0, 1000), new Vector3(-1000, 0, 1000) },
            triangles = new[] { 0, 1, 2, 0, 2, 3 }
        };
    }
}
