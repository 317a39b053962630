/*
 * Holds an inspector-assigned list of checkpoint GameObjects for other components.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheckPointsArray : MonoBehaviour
{
    public List<GameObject> CheckPoints;
}
