/*
 * Calls CustomTools helpers and the CameraEx extension directly on objects built by Make under a
 * reset Engine. It checks time and number formatting, string and date tests, width scaling, colour
 * conversion, child lookup, material swapping, visibility and pointer checks.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>CustomTools and CameraEx, called as the scripts call them.</summary>
public class HelpersTests
{
    [Fact]
    public void CustomToolsAndCameraEx()
    {
        Engine.Reset();
        // 125.9 s is 2 min 5 s; the fraction is dropped.
        Assert.Equal("02:05", CustomTools.FormatTime(125.9f));
        // 6000 s is 100 minutes; minutes are not wrapped at 60.
        Assert.Equal("100:00", CustomTools.FormatTime(6000));
        Assert.Equal("00042", CustomTools.AddZerosInFont(42, 5));
        // A number longer than the width is kept whole, not cut.
        Assert.Equal("123456", CustomTools.AddZerosInFont(123456, 3));
        Assert.False(CustomTools.IsDefined(null));
        Assert.False(CustomTools.IsDefined(""));
        // Only null and empty count as undefined; whitespace counts as defined.
        Assert.True(CustomTools.IsDefined(" "));
        Assert.True(CustomTools.IsTheSameDay(new DateTime(2020, 3, 1, 8, 0, 0), new DateTime(2020, 3, 1, 23, 0, 0)));
        // The same month and day in another year is not the same day.
        Assert.False(CustomTools.IsTheSameDay(new DateTime(2020, 3, 1), new DateTime(2021, 3, 1)));
        int width = Screen.width;
        Screen.width = 1000;
        // 100 × 1000 / 1024 is about 97.66; the int overload truncates it to 97.
        Assert.Equal(97, CustomTools.GetScaledValueFromWidth1024(100));
        Assert.Equal(100 * 1000 / 1024f, CustomTools.GetScaledValueFromWidth1024(100f));
        Screen.width = width;
        // 51 / 255 is 0.2, so channels map from 0–255 into 0–1.
        Vector4 c = CustomTools.convertColorRGBA(255, 0, 51, 255);
        Assert.Equal((1f, 0f, 0.2f, 1f), (c.x, c.y, c.z, c.w));

        GameObject root = new GameObject("Root");
        GameObject hidden = Make.Go("Target", root.transform, false);
        // The child is created inactive and is not found until it is activated.
        Assert.Null(CustomTools.GetTransformInChilds(root, "Target"));
        hidden.SetActive(true);
        Assert.Same(hidden, CustomTools.GetTransformInChilds(root, "Target"));

        Renderer r = root.AddComponent<MeshRenderer>();
        r.materials = new[] { new Material(), new Material() };
        Material gold = new Material();
        CustomTools.ChangeMaterials(r, gold);
        Assert.Equal(new[] { gold, gold }, r.materials);

        Camera cam = Make.Camera("Cam", true).GetComponent<Camera>();
        root.transform.position = new Vector3(0, 0, 10);
        // The camera sees the renderer at z 10 in front of it, but not 10 behind or 30 to the
        // side.
        Assert.True(cam.IsObjectVisible(r));
        root.transform.position = new Vector3(0, 0, -10);
        Assert.False(cam.IsObjectVisible(r));
        root.transform.position = new Vector3(30, 0, 10);
        Assert.False(cam.IsObjectVisible(r));

        Engine.PointerOver = Make.Ui("Button_Map", null);
        Assert.True(CustomTools.IsPointerOverUIElement("Button_Map"));
        Assert.False(CustomTools.IsPointerOverUIElement("Button_Exit"));

        Assert.False(CustomTools.IsConnectionAvailable());
    }
}
