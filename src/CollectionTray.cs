/*
 * Reveals rows of tray objects: RowShow takes a row number and activates every GameObject in the
 * matching inspector-assigned list. Rows that are already shown stay shown, and nothing here ever
 * deactivates them.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectionTray : MonoBehaviour
{
    public List<GameObject> row1;
    public List<GameObject> row2;
    public List<GameObject> row3;
    public List<GameObject> row4;

    public void RowShow(int i)
    {
        switch(i)
        {
            case 1:
                foreach (GameObject g in row1)
                {
                    g.SetActive(true);
                }
                break;
            case 2:
                foreach (GameObject g in row2)
                {
                    g.SetActive(true);
                }
                break;
            case 3:
                foreach (GameObject g in row3)
                {
                    g.SetActive(true);
                }
                break;
            case 4:
                foreach (GameObject g in row4)
                {
                    g.SetActive(true);
                }
                break;
            // Any number outside 1 to 4, such as 0 or 5, leaves every row unchanged.
            default:
                break;
        }
    }
}
