// Stand-in for the decal renderer plug-in (FastDecalsAtlasRenderer): DrawDecal records the decal;
// nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FastDecalsAtlasRenderer : MonoBehaviour
{
    public struct Decal
    {
        public Vector3 position;
        public float size;
        public int index;
        public Color32 color;
        public Quaternion rotation;
    }

    // Every decal drawn, in order (read by the host and tests).
    [NonSerialized]
    public List<Decal> decals = new List<Decal>();

    public void DrawDecal(Vector3 position, float size, int index, Color32 color, Quaternion rotation)
    {
        decals.Add(new Decal { position = position, size = size, index = index, color = color, rotation = rotation });
    }
}
