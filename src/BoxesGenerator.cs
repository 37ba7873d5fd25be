using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class BoxesGenerator : MonoBehaviour
{
    public GameObject[] boxes;
    int x;
    ObscuredInt count = 7;

    void Start()
    {
        // Random.Range with ints excludes its upper bound, so every box in the array can be
        // chosen.
        x = UnityEngine.Random.Range(0, boxes.Length);
        boxes[x].SetActive(true);
        // Activates count boxes in total, rerolling until an inactive one is found. This needs at
        // least count selectable boxes.
        for (int i = 1; i < count; i++)
        {
            while (boxes[x].activeSelf)
            {
                x = UnityEngine.Random.Range(0, boxes.Length);
            }
            boxes[x].SetActive(true);
        }
    }
}
