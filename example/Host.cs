// The host's part: it registers the scenes, makes the assets, and drives the frame loop from typed commands.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Turns text commands into input and Runtime frames, and reports the screen, mechs, damage texts
/// and sounds on request.
/// </summary>
public class Host
{
    /// <summary>
    /// Screen size is set before any frame, because Mouse flips y by Screen.height. Scenes
    /// registers its builders as it is constructed, so the instance is not kept.
    /// </summary>
    public Host(bool classicLobby, int? seed)
    {
        Runtime.Reset();
        UnityEngine.Screen.SetResolution(1280, 800, false);
        if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
        new Scenes(new Assets(), classicLobby);
    }

    public void Start(string scene)
    {
        Runtime.LoadScene(scene);
        // One frame runs right after loading, so the first command already sees drawn controls.
        Runtime.Frame();
    }

    public bool Quit { get { return Runtime.QuitRequested; } }

    /// <summary>
    /// Invariant culture makes "1.5" parse the same under any system locale.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    // Runs one command; returns what it prints.
    public string Run(string line)
    {
        line = line.Trim();
        // Blank lines and lines starting with # print nothing and run no frame.
        if (line.Length == 0 || line.StartsWith("#")) return string.Empty;
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // This is the text after the command word, with inner spaces kept: "click A B" gives "A
        // B". A missing or non-numeric argument throws out of Run.
        string rest = line.Substring(w[0].Length).Trim();
        switch (w[0])
        {
            case "frames":
                Frames(int.Parse(w[1]));
                break;
            case "mouse":
                Mouse(F(w[1]), F(w[2]));
                break;
            case "tile":
                return Tile(int.Parse(w[1]), int.Parse(w[2]));
            case "down":
            case "up":
                // Buttons are counted from 1 in commands and from 0 for Input: "down 2" sets
                // button 1, and a plain "down" sets button 0.
                Input.SetButton(w.Length > 1 ? int.Parse(w[1]) - 1 : 0, w[0] == "down");
                Frames(1);
                break;
            case "click":
                float x, y;
                // Exactly two numbers are taken as coordinates; anything else is looked up as a
                // control's text or style.
                if (w.Length == 3 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                    && float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                {
                    Mouse(x, y);
                }
                else
                {
                    DrawnControl c = Find(rest);
                    if (c == null) return "no control '" + rest + "'\n";
                    Mouse(c.Rect.x + c.Rect.width / 2, c.Rect.y + c.Rect.height / 2);
                }
                // The press and the release each run one frame, then one more frame runs, so a
                // click takes three frames.
                Run("down");
                Run("up");
                Frames(1);
                break;
            case "key":
                KeyCode key;
                if (!Input.TryParseKey(w[1], out key)) return "no key '" + w[1] + "'\n";
                Input.SetKey(key, true);
                // The key is held for the given number of frames, 1 by default, and is released
                // after the last one with no frame of its own.
                Frames(w.Length > 2 ? int.Parse(w[2]) : 1);
                Input.SetKey(key, false);
                break;
            case "type":
                Input.Type(rest);
                Frames(1);
                break;
            case "scroll":
                Input.Scroll(F(w[1]));
                Frames(1);
                break;
            case "screen":
                return Screen();
            default:
                return "unknown command '" + w[0] + "'\n";
        }
        return string.Empty;
    }

    void Frames(int n)
    {
        // Stops early once quit is requested; an n of 0 or less runs nothing.
        for (int i = 0; i < n && !Runtime.QuitRequested; i++) Runtime.Frame();
    }

    // Screen coordinates with the origin at the top left, as GUI rects are.
    static void Mouse(float x, float y) { Input.mousePosition = new Vector3(x, UnityEngine.Screen.height - y, 0); }

    // The control drawn last frame whose text (or its first line) or style name is the one given.
    static DrawnControl Find(string text)
    {
        // The first match in draw order wins, and Texture controls never match.
        foreach (DrawnControl c in Runtime.Drawn)
            if (c.Kind != "Texture" && (c.Text == text || c.Text.Split('\n')[0] == text || c.Style == text)) return c;
        return null;
    }

    // The mouse on the centre of a tile of the battle level, as the main camera shows it.
    static string Tile(int x, int y)
    {
        GameObject level = GameObject.FindGameObjectWithTag("Level");
        if (level == null) return "no level in this scene\n";
        LevelData data = level.GetComponent<LevelData>();
        TileData tile = data.GetTileData(new Tile(x, y));
        if (tile == null) return "no tile " + x + " " + y + "\n";
        Vector3 world = data.TileToPosition(new Tile(x, y));
        // The point is raised to the tile's height, BHeight steps of gridHeight, before it is
        // projected.
        world.y = tile.BHeight * LevelData.gridHeight;
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        // A z at or below 0 means the point is not in front of the camera.
        if (screen.z <= 0) return "tile " + x + " " + y + " is behind the camera\n";
        // Only the mouse moves; no frame runs until the next command.
        Input.mousePosition = new Vector3(screen.x, screen.y, 0);
        return string.Empty;
    }

    public string Screen()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("-- frame {0}, scene {1}\n", Runtime.FrameCount, Runtime.LoadedScene);
        foreach (DrawnControl c in Runtime.Drawn)
        {
            bool white = c.Color.r == 1 && c.Color.g == 1 && c.Color.b == 1;
            // Textures whose r, g and b are all 1 are left out, with alpha ignored. Other colours
            // are printed after the control, and * marks a selected one.
            if (c.Kind == "Texture" && white) continue;
            sb.AppendFormat("{0}{1} {2} \"{3}\"{4}{5}\n", c.Kind, c.Selected ? "*" : "", c.Rect, c.Text.Replace("\n", "\\n"),
                c.Style.Length > 0 ? " [" + c.Style + "]" : "", white ? "" : " " + c.Color);
        }
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Mech"))
        {
            MechStatsBattle s = go.GetComponent<MechStatsBattle>();
            Animation anim = go.GetComponent<Animation>();
            string playing = anim.IsPlaying("walk") ? "walk" : anim.IsPlaying("shooting") ? "shooting" : anim.IsPlaying("idle") ? "idle" : "none";
            sb.AppendFormat("mech \"{0}\" player {1} tile ({2},{3}) facing {4} AP {5}/{6} armour H {7} T {8} LA {9} RA {10} LL {11} RL {12} anim {13}{14}\n",
                s.m_buildName, s.m_playerId, s.m_curTileX, s.m_curTileY, s.m_curDirection, s.m_currentActionPoints, s.m_maxActionPoints,
                s.m_currentHeadArmor, s.m_currentTorsoArmor, s.m_currentArmLeftArmor, s.m_currentArmRightArmor,
                s.m_currentLegLeftArmor, s.m_currentLegRightArmor, playing, s.m_destroyed ? " DESTROYED" : "");
        }
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("DmgText"))
            sb.AppendFormat("damage text \"{0}\" at {1}\n", (go.GetComponent<TextMesh>().text ?? string.Empty).Replace("\n", "\\n"), go.transform.position);
        if (Runtime.SoundsPlayed.Count > 0) sb.AppendFormat("sounds: {0}\n", string.Join(", ", Runtime.SoundsPlayed));
        // Sounds are cleared on each call, so each play is listed once, by the first screen after
        // it.
        Runtime.SoundsPlayed.Clear();
        return sb.ToString();
    }
}
