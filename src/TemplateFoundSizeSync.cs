/*
 * Each frame copies quad's local scale onto templateFound, keeping their sizes matched.
 */
using UnityEngine;

public class TemplateFoundSizeSync : MonoBehaviour
{
    public Transform quad;
    public Transform templateFound;

    void Update()
    {
        templateFound.localScale = quad.localScale;
    }
}
