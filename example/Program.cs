/*
 * Drives the game from standard input. Main loads the scene and prints a status line. For each
 * input line it then calls Do, prints any message Do returns, and prints a fresh status. Do turns
 * a command into one of four things: pointer state plus Host frames, a button's onClick, a contact
 * through Host.Hit, or elapsed frames. Status reads the fields and singletons that the scene
 * wired. A malformed number or a missing argument prints the usage line instead of ending the
 * loop, and the loop stops only at end of input.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the host's part: loads the scene, then turns each typed line into what Unity would deliver
/// (input, contacts, button presses, time) and prints the game's status after it.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Numbers print the same on every system; the UI culture still gives the system language.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Status and every command read objects that Load creates and wires, so the scene must be
        // loaded before the first status line.
        Scene.Load();
        Console.WriteLine(Status());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                string said = Do(line);
                if (said != "")
                {
                    Console.WriteLine(said);
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("lines: drag DX DY | release | wait SECONDS | click NAME | hit NAME");
            }
            Console.WriteLine(Status());
        }
    }

    public static string Do(string line)
    {
        // Splitting into at most two parts keeps everything after the command as one argument:
        // "drag 30 -10" gives words[1] = "30 -10", and "click Sound Btn" keeps its space. A bare
        // "drag" has no words[1], and Main turns the IndexOutOfRangeException into the usage line.
        // An empty line falls through to "unknown line".
        string[] words = line.Trim().Split(' ', 2);
        switch (words[0])
        {
            case "drag":
                // A press, then the pointer moves by DX,DY over 10 frames and stays pressed.
                float[] by = words[1].Split(' ').Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
                // The first frame has the button held but not moved, so GetMouseButtonDown is true
                // only there. Each of the ten moves then adds a tenth: drag 30 -10 moves (3, -1)
                // per frame, eleven frames in all.
                Input.mouseHeld = true;
                Host.Frame();
                for (int i = 0; i < 10; i++)
                {
                    Input.mousePosition += new Vector3(by[0] / 10, by[1] / 10, 0);
                    Host.Frame();
                }
                return "";
            case "release":
                // One frame with the button up lets behaviours see the release, and Input.EndFrame
                // records it so the next drag counts as a fresh press.
                Input.mouseHeld = false;
                Host.Frame();
                return "";
            case "wait":
                // Host.Run rounds the seconds to whole 60 Hz frames, so "wait 0.5" runs 30 frames
                // and "wait 0.001" runs none.
                Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                return "";
            case "click":
                // Find sees only objects active in the hierarchy, so a button on a hidden panel or
                // shop gives the message below instead of being clicked.
                Button button = GameObject.Find(words[1])?.GetComponent<Button>();
                if (button == null)
                {
                    return "no active button " + words[1];
                }
                button.onClick.Invoke();
                return "";
            case "hit":
                GameObject other = GameObject.Find(words[1]);
                if (other == null || other.GetComponent<Collider>() == null)
                {
                    return "no active object " + words[1] + " to hit";
                }
                // The ball is always the first party; Host.Hit uses the other object's Collider to
                // decide between a trigger and a collision.
                Host.Hit(BallMove.Instance.gameObject, other);
                return "";
        }
        return "unknown line: " + line;
    }

    public static string Status()
    {
        UIManager ui = UIManager.Instance;
        Rigidbody ball = BallMove.Instance.bowlingBall;
        AudioManager audio = AudioManager.Instance;
        // Only the active panels are listed by name, which shows the screen the game is on.
        GameObject[] panels = { ui.startPnl, ui.inGamePnl, ui.revivePnl, ui.newSkinPnl, ui.floorShop, ui.ballShop };
        GameObject level = LevelManager.Instance.GetCurrentLevel();
        // The level clone test uses the Unity-style bool conversion, so a missing or destroyed
        // level prints "-". The hint is the Text beside the first CnTransfer under StartPnl,
        // inactive ones included.
        return $"state {UIManager.gameState} | level {ui.fromLevelNum.text} -> {ui.toLevelNum.text}, {ui.floorLevelNum.text}" +
            $" | hint {ui.startPnl.transform.GetComponentsInChildren<CnTransfer>(true)[0].GetComponent<Text>().text} | pins {ui.pinNumText.text} | fill {ui.fillLevelImg.fillAmount:F2}" +
            $" | panels {string.Join(",", panels.Where(p => p.activeSelf).Select(p => p.name))}" +
            $" | ball {ball.transform.position} v {ball.velocity}" +
            $" | floor {ui.floorMat.mainTexture.name}, ball {ui.ballMat.mainTexture.name}" +
            $" | sound {PlayerPrefs.GetInt("SoundState", 1)}, muted {audio.bgSource.mute}" +
            $" | effect {audio.effectSource.clip?.name} | new skin {(ui.newSkinPnl.activeSelf ? ui.newSkinImg.sprite.name : "-")}" +
            $" | level clone {(level ? level.name : "-")} | revive {ui.revivePnl.GetComponent<RevivePnl>().revivingCdImg.fillAmount:F2}";
    }
}
