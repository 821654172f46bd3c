// Stand-in for Futile, the game's 2D sprite library: atlases read from the active mods' folders
// (TexturePacker's JSON hash), sprites that need a loaded element, and containers that keep their
// children in drawing order. Nothing is rendered. Only what the plug-in and the game's part need.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class FAtlasElement
{
    public string name;
    public FAtlas atlas;
}

public class FAtlas
{
    public string name;
    public List<FAtlasElement> elements = new List<FAtlasElement>();
}

public class FAtlasManager
{
    readonly Dictionary<string, FAtlasElement> elements = new Dictionary<string, FAtlasElement>();

    public FAtlasManager()
    {
        var builtIn = new FAtlas { name = "Futile" };
        Register(builtIn, "Futile_White");
    }

    void Register(FAtlas atlas, string elementName)
    {
        var element = new FAtlasElement { name = elementName, atlas = atlas };
        atlas.elements.Add(element);
        elements[elementName] = element;
    }

    /// <summary>Reads atlasPath + ".txt" from the first active mod folder that has it and registers its frames.</summary>
    public FAtlas LoadAtlas(string atlasPath)
    {
        string file = ModManager.ActiveMods.Select(m => Path.Combine(m.path, atlasPath + ".txt")).FirstOrDefault(File.Exists)
            ?? throw new FileNotFoundException("Couldn't find atlas " + atlasPath);
        var atlas = new FAtlas { name = atlasPath };
        foreach (var frame in ((JObject)JObject.Parse(File.ReadAllText(file))["frames"]).Properties())
            Register(atlas, frame.Name.EndsWith(".png") ? frame.Name.Substring(0, frame.Name.Length - 4) : frame.Name);
        return atlas;
    }

    public bool DoesContainElementWithName(string elementName) => elements.ContainsKey(elementName);

    public FAtlasElement GetElementWithName(string elementName) =>
        elements.TryGetValue(elementName, out var e) ? e : throw new Exception("Futile: Couldn't find element named '" + elementName + "'");
}

public static class Futile
{
    public static FAtlasManager atlasManager = new FAtlasManager();
}

public class FNode
{
    public float x, y, scaleX = 1f, scaleY = 1f;
    public float rotation { get; set; }
    public float alpha { get; set; } = 1f;
    public bool isVisible { get; set; } = true;
    public FContainer container { get; internal set; }
    public float scale { get => scaleX; set { scaleX = value; scaleY = value; } }

    public void SetPosition(Vector2 newPosition) { x = newPosition.x; y = newPosition.y; }
    public Vector2 GetPosition() => new Vector2(x, y);
    public void RemoveFromContainer() => container?.RemoveChild(this);

    /// <summary>Moves this node just behind otherNode, when both are in the same container.</summary>
    public void MoveBehindOtherNode(FNode otherNode)
    {
        if (container == null || otherNode.container != container || otherNode == this)
            return;
        container.children.Remove(this);
        container.children.Insert(container.children.IndexOf(otherNode), this);
    }
}

public class FContainer : FNode
{
    internal readonly List<FNode> children = new List<FNode>();

    /// <summary>Takes the node out of its old container and puts it on top of this one.</summary>
    public void AddChild(FNode node)
    {
        node.RemoveFromContainer();
        children.Add(node);
        node.container = this;
    }

    public void RemoveChild(FNode node)
    {
        if (node.container != this)
            return;
        children.Remove(node);
        node.container = null;
    }

    public int GetChildCount() => children.Count;
    public int GetChildIndex(FNode node) => children.IndexOf(node);
}

public class FSprite : FNode
{
    public FAtlasElement element;
    public Color color = Color.white;
    public float anchorX = 0.5f, anchorY = 0.5f;

    public FSprite(string elementName, bool quadType = true)
    {
        element = Futile.atlasManager.GetElementWithName(elementName);
    }
}
