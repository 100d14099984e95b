using UnityEngine;
using UnityEngine.UI;

public class SkipTurn : MonoBehaviour
{
  Button button;

    // Start is called before the first frame update
    void Start()
    {
      button = GetComponentInChildren<Button>();
      // Hidden from the start until Update finds the skip conditions met.
      button.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
      // The turn value indexes fields directly, so Actor order must match fields order.
      if(Match2.script.PermissionCheck() && Match2.script.fields[(int)Match2.currentPlayersTurn].numRevealed >= 9)
      {
        button.gameObject.SetActive(true);
      }
      else
      {
        button.gameObject.SetActive(false);
      }
    }
}
