/*
 * Shows a panel by instantiating its prefab under the parent once; later calls keep and reuse the
 * existing instance.
 */
using UnityEngine;

public class WebViewBtn : MonoBehaviour
{
    [SerializeField] GameObject m_panelPrefab;
    [SerializeField] Transform m_panelParent;

    public GameObject m_panel_instance = null;
    public void ShowPanel()
    {
        if (m_panel_instance == null)
        {
            m_panel_instance = Instantiate(m_panelPrefab, m_panelParent, false);
        }

    }
}
