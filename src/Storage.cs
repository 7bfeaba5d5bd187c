/*
 * Serializable storage holding an item list, with m_MaxNum starting at 20.
 */
using System.Collections.Generic;

[System.Serializable]
public class Storage
{
    public uint m_MaxNum = 20;
    public List<BackpackElement> m_ItemList = new List<BackpackElement>();
}
