/*
 * Holds a public array of PathArray routes in one component.
 */
using UnityEngine;
public class PathContainer : MonoBehaviour
{

    public PathArray[] pathArray;
}
