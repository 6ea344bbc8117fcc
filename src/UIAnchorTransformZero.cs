/*
 * At start, zeroes the local position only when the required UIAnchor's side is Center.
 */
using UnityEngine;

[RequireComponent(typeof(UIAnchor))]
public class UIAnchorTransformZero : MonoBehaviour {
    private void Start()
    {
        UIAnchor anchor = GetComponent<UIAnchor>();
        if ( anchor != null && anchor.side == UIAnchor.Side.Center  )
            transform.localPosition = Vector3.zero;
    }
}
