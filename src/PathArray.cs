/*
 * Holds an ordered list of waypoint objects for one route and hands out the next waypoint on
 * request; at start it reparents itself under GameManager's parentObj.
 */
using UnityEngine;

public class PathArray : MonoBehaviour
{
    public GameObject _SpawnPoint;
    public GameObject[] _path;
    public GameObject _currentpath;
    // Use this for initialization
    void Start()
    {
        transform.parent = GameManager.instance.parentObj.transform;
    }
    /// <summary>
    /// Given the index just reached, returns the next waypoint and its index; at or past the last
    /// index the path is null and the index is unchanged. Example: with 4 points, index 2 gives
    /// point 3, and index 3 gives null with 3.
    /// </summary>
    public void CallBackPathPointReached(out Transform path, int _pIndex, out int _pathIndex)
    {
        if (_pIndex >= _path.Length - 1)
        {
            path = null;
            _pathIndex = _pIndex;
            return;
        }
        _pIndex++;
        _currentpath = _path[_pIndex];
        path = _currentpath.transform;
        _pathIndex = _pIndex;
    }
}
