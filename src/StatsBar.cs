/*
 * Holds the text and the minus and plus bar images of one stat display.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsBar : MonoBehaviour
{
    public Text m_StatsText = null;
    public Image m_MinusBar = null;
    public Image m_PlusBar = null;
}
