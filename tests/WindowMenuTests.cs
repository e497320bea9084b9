/*
 * Tests the radial menu, the tooltip and the file browser, each built on its own through Win with
 * a lambda that wires the component's fields. The radial tests check opening and closing over
 * frames, submenu toggling, clamping to the screen and the angles children fan out at. The tooltip
 * test checks the panel's position against the mouse near each edge. The browser test walks real
 * temp folders down from the root and checks the events that hand on a selected file's name and
 * bytes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RadialMenu;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The radial menu (E11), the tooltip (E12) and the file browser (E13).</summary>
public class WindowMenuTests : WindowTest
{
    /// <summary>
    /// The close button is 100 by 100, which sets how far SetPosition keeps the centre from the
    /// screen edges; each prefab's button click goes to its RadialButton or RadialMenuElement
    /// OnClick.
    /// </summary>
    RadialMenuManager Radial()
    {
        return Win<RadialMenuManager>(r =>
        {
            r.closeButton = Btn(r, r.Hide);
            Lbl(r.closeButton);
            r.closeButton.image.rectTransform.sizeDelta = new Vector2(100, 100);
            r.buttonPrefab = Host.Prefab("Button", go =>
            {
                go.AddComponent<RectTransform>();
                Lbl(go.AddComponent<Image>());
                go.AddComponent<Button>().onClick.AddListener(go.AddComponent<RadialButton>().OnClick);
            }).GetComponent<RadialButton>();
            r.menuPrefab = Host.Prefab("Menu", go =>
            {
                go.AddComponent<RectTransform>();
                var e = go.AddComponent<RadialMenuElement>();
                Lbl(e);
                e.GetComponent<Button>().onClick.AddListener(e.OnClick);
            }).GetComponent<RadialMenuElement>();
        });
    }

    /// <summary>
    /// Gives each child's angle around the menu's centre in whole degrees from Atan2(dy, dx): 0 is
    /// to the right, 90 up and -90 down; a child 90 units straight above the centre gives Atan2(90,
    /// 0) = 90.
    /// </summary>
    static float[] Angles(RadialMenuElement menu)
    {
        Vector3 c = menu.transform.position;
        return menu.childObjects.Select(o => Mathf.Round(Mathf.Atan2(o.transform.position.y - c.y, o.transform.position.x - c.x) * Mathf.Rad2Deg)).ToArray();
    }

    [Fact]
    public void Radial_OpensOverFramesSubmenusToggleAndHideCallsBackAfterClosing()
    {
        var ran = new List<string>();
        var m = Radial();
        System.Func<string, IData> button = n => new DataButton(n, () => ran.Add(n));
        m.SetData(new List<IData> { button("Ouvrir"), new DataMenu("Outils", new List<IData> { button("Cle"), button("Pince") }), button("Fermer") });
        m.SetPosition(new Vector3(640, 360));
        Assert.False(On(m));
        m.Show();
        var root = m.closeButton.GetComponent<RadialMenuElement>();
        // After one frame the root is still Activating and its first child nearly transparent, so
        // the fade-in runs over frames rather than at Show.
        Host.Frame();
        Assert.True(root.state == RadialMenuElement.State.Activating && root.childObjects[0].GetComponent<Image>().color.a < 0.01f);
        Host.RunFor(1f);
        Assert.Equal(RadialMenuElement.State.Active, root.state);
        Assert.Equal(new[] { "Ouvrir", "Outils", "Fermer" }, root.childObjects.Select(o => o.elementName));
        // Every child ends 80 to 100 units from the centre, fully opaque, with the three children
        // at 120, 0 and -120 degrees.
        Assert.All(root.childObjects, o => Assert.InRange((o.transform.position - new Vector3(640, 360)).magnitude, 80f, 100f));
        Assert.All(root.childObjects, o => Assert.Equal(1f, o.GetComponent<Image>().color.a));
        Assert.Equal(new[] { 120f, 0f, -120f }, Angles(root));
        var tools = (RadialMenuElement)root.childObjects[1];
        Click(tools);
        Host.RunFor(1f);
        Assert.True(tools.state == RadialMenuElement.State.Active && tools.GetComponentInChildren<Text>().text == "Outils");
        // Clicking the submenu's second child runs only that button's action.
        Click(tools.childObjects[1]);
        Assert.Equal(new[] { "Pince" }, ran);
        // A second click on the open submenu closes it; after a second it is Deactivated with its
        // children gone.
        Click(tools);
        Host.RunFor(1f);
        Assert.True(tools.state == RadialMenuElement.State.Deactivated && tools.childObjects.Count == 0);
        bool closed = false;
        // The Hide callback must not run at once but only after the closing animation, by which
        // time the root element is removed from the close button.
        m.Hide(() => closed = true);
        Assert.False(closed);
        Host.RunFor(1f);
        Assert.True(closed && !On(m) && m.closeButton.GetComponent<RadialMenuElement>() == null);
        m.Show();
        Host.RunFor(1f);
        // Skip(1) drops the close button's own element, since GetComponentsInChildren includes the
        // object itself; the children rebuilt on the second Show follow the earlier data.
        Assert.Equal(new[] { "Ouvrir", "Outils", "Fermer" }, m.closeButton.GetComponentsInChildren<RadialObject>(true).Skip(1).Select(o => o.elementName));
        Assert.Empty(Errors());
    }

    [Fact]
    public void Radial_KeptOnScreenAndFannedAwayFromTheEdge()
    {
        var m = Radial();
        m.SetData(new List<IData> { new DataButton("A", null), new DataButton("B", null), new DataMenu("C", new List<IData> { new DataButton("E", null) }) });
        // The expected (50, 670) keeps the centre half the close button's 100 units inside the
        // edges: x -30 rises to 50, and y 2000 falls to 720 - 50 = 670.
        m.SetPosition(new Vector3(-30, 2000));
        Assert.Equal(new Vector3(50, 670), m.closeButton.transform.position);
        m.SetPosition(new Vector3(10, 360));
        m.Show();
        Host.RunFor(1f);
        var root = m.closeButton.GetComponent<RadialMenuElement>();
        // With the centre 10 units from the left edge, the three children fan over 90, 0 and -90
        // degrees, and the submenu's single child lies at 0, away from the edge.
        Assert.Equal(new[] { 90f, 0f, -90f }, Angles(root));
        Click(root.childObjects[2]);
        Host.RunFor(1f);
        Assert.Equal(new[] { 0f }, Angles((RadialMenuElement)root.childObjects[2]));
        Assert.Empty(Errors());
    }

    [Fact]
    public void ToolTip_FollowsTheMouseInsideTheScreen()
    {
        var tip = Win<ToolTipManager>(t =>
        {
            t.toolTipPanel = Game.Ui("Panel", t.transform).AddComponent<TooltipPanel>();
            t.toolTipPanel.toolTip = Lbl(t.toolTipPanel);
            ((RectTransform)t.toolTipPanel.transform).sizeDelta = new Vector2(200, 50);
            t.toolTipPanel.transform.localPosition = new Vector3(20, -40);
        });
        Transform panel = tip.toolTipPanel.transform;
        Assert.False(panel.gameObject.activeSelf);
        tip.SetTooltip("Clé du véhicule");
        tip.Display(true);
        Assert.Equal("Clé du véhicule", tip.toolTipPanel.toolTip.text);
        // Mouse (400, 300) just adds the offset, giving (420, 260); at (1275, 10), x is held at
        // 1280 - 100 = 1180 and y at 25; at (5, 715), x 25 rises to 100 and y 675 still fits.
        var at = new Dictionary<Vector3, Vector3> { [new Vector3(400, 300)] = new Vector3(420, 260), [new Vector3(1275, 10)] = new Vector3(1180, 25), [new Vector3(5, 715)] = new Vector3(100, 675) };
        foreach (var p in at)
        {
            Host.mousePosition = p.Key;
            Host.Frame();
            Assert.Equal(p.Value, panel.position);
        }
    }

    [Fact]
    public void BrowseFile_ListsTheFolderSelectsAndHandsOnTheBytes()
    {
        // The dot-named folder and file should be left out of the listing, which the test expects
        // to hold only Rapports and mesures.bin.
        Directory.CreateDirectory(Path.Combine(Folder, "Rapports"));
        Directory.CreateDirectory(Path.Combine(Folder, ".cache"));
        File.WriteAllBytes(Path.Combine(Folder, "mesures.bin"), new byte[] { 1, 2, 250 });
        File.WriteAllText(Path.Combine(Folder, ".secret"), "x");
        var got = new List<string>();
        var w = Win<UIBrowseFile>(b =>
        {
            b.allDisk = Game.Ui("Drives", b.transform, typeof(Dropdown)).GetComponent<Dropdown>();
            b.allDisk.onValueChanged.AddListener(b.OnDropDownValueChanged);
            b.scroll = (RectTransform)Game.Ui("Scroll", b.transform).transform;
            b.btnValid = Btn(b, b.ValidSelectFile);
            b.newPathEvent.AddListener(got.Add);
            // The valid-file handler records the name with its bytes, then calls done, after which
            // "fini" is expected from FinishUploadEvent.
            b.validFileEvent.AddListener((name, data, done) => { got.Add(name + ":" + string.Join(",", data)); done(); });
            b.FinishUploadEvent.AddListener(() => got.Add("fini"));
        });
        Assert.Equal(Directory.GetLogicalDrives(), w.allDisk.options.Select(o => o.text));
        w.allDisk.value = w.allDisk.options.FindIndex(o => o.text == "/");
        // A frame runs before reading the scroll's rows so the listing rebuilt by the last click
        // is in place.
        System.Func<Transform[]> listed = () => { Host.Frame(); return w.scroll.Cast<Transform>().ToArray(); };
        // Starting from the root drive, each path part is clicked in turn to walk down to the
        // test's folder.
        foreach (string part in Folder.Split('/').Where(p => p != ""))
            Click(listed().First(t => t.GetComponentInChildren<Text>().text == part));
        Assert.Equal(new[] { "Rapports", "mesures.bin" }, listed().Select(t => t.GetComponentInChildren<Text>().text));
        // newPathEvent reports each folder entered, the last one being the test folder.
        Assert.Equal(Folder, got.Last());
        var file = w.scroll.GetChild(1).GetComponent<FileElementUI>();
        Assert.False(w.btnValid.interactable);
        Click(file);
        Assert.True(w.btnValid.interactable && file.GetComponent<Image>().color == file.selectedColor);
        // Both the Valid button and a double click on the file send the same bytes and "fini";
        // Skip from the folder entry drops the earlier path steps.
        Click(w.btnValid);
        Host.PointerClick(file.gameObject, 2);
        Assert.Equal(new[] { Folder, "mesures.bin:1,2,250", "fini", "mesures.bin:1,2,250", "fini" }, got.Skip(got.IndexOf(Folder)));
        // Previous reports the parent folder, clears the selection so Valid is off again, and
        // lists the folder just left.
        w.Previous();
        Assert.Equal(Path.GetDirectoryName(Folder), got.Last());
        Assert.False(w.btnValid.interactable);
        Assert.Contains(listed(), t => t.GetComponentInChildren<Text>().text == Path.GetFileName(Folder));
        Assert.Empty(Errors());
    }
}
