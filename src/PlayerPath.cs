/*
 * Ordered point transforms; Pawn reads index 0 as its start zone.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerPath : MonoBehaviour
{
    public string Name;
    public GameObject Path;
    public List<Transform> Points = new List<Transform>();

}
