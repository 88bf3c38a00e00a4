// Stand-in for CamFreeView, the free-look camera of an outside vehicle package: a plain behaviour.
using UnityEngine;

public class CamFreeView : MonoBehaviour
{
}
