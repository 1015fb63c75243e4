using TMPro;
using TMPro.Examples;
using UnityEngine;
using Xunit;

public class TextTests
{
    /// <summary>The title as the menu holds it: its mesh shakes about the layout, which stays as generated.</summary>
    [Fact]
    public void ShakingTextMovesTheMeshButNotTheLayout()
    {
        var title = new GameObject("Title");
        TextMeshProUGUI text = title.AddComponent<TextMeshProUGUI>();
        text.text = "Sow\nShoot";
        title.AddComponent<VertexShakeB>();
        for (int i = 0; i < 50; i++) Engine.Frame();
        Vector3[] layout = (Vector3[])text.textInfo.meshInfo[0].vertices.Clone();
        Vector3[] shaken = text.textInfo.meshInfo[0].mesh.vertices;

        Assert.Equal(32, shaken.Length);
        Assert.Equal(layout, text.textInfo.meshInfo[0].vertices);
        Assert.NotEqual(layout, shaken);
        for (int i = 0; i < shaken.Length; i++)
            Assert.True(Vector3.Distance(layout[i], shaken[i]) < 4f);
        // Scale and tilt keep each character where it was laid out.
        for (int i = 0; i < shaken.Length; i += 4)
            Assert.True(Vector3.Distance((layout[i] + layout[i + 2]) / 2, (shaken[i] + shaken[i + 2]) / 2) < 0.5f);
    }
}
