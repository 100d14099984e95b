using UnityEngine;

public class PlayerCamera : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
      // Pinned every frame relative to the parent, so any other change to this local position is
      // overwritten.
      transform.localPosition = new Vector3(0,3,-10);
    }
}
