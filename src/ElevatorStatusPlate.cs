/*
 * Drives an elevator's indicator panel. SetMoveState shows the up arrow, the down arrow or
 * neither, and UpdateDisplayFloorNumber shows the sprite for the given floor and hides the others.
 * Start sets the panel to NotMoving, which hides both arrows.
 */
using System;
using System.Collections.Generic;
using FishNet;
using FishNet.Connection;
using FishNet.Object;
using FishNet.Object.Synchronizing;
using FishNet.Transporting;
using UnityEngine;

public class ElevatorStatusPlate : NetworkBehaviour
{
    [Serializable]
    public struct FloorNumbers
    {
        public int floorNumber;
        public GameObject floorNumberSprite;
    }

    public List<FloorNumbers> floorNumbers;
    public GameObject upArrow;
    public GameObject downArrow;
    private ElevatorMoveState moveState;

    void Start()
    {
        SetMoveState(ElevatorMoveState.NotMoving);
    }

    public void SetMoveState(ElevatorMoveState newState)
    {
        if (newState == ElevatorMoveState.NotMoving)
        {
            upArrow.SetActive(false);
            downArrow.SetActive(false);
        }
        else if (newState == ElevatorMoveState.Ascending)
        {
            upArrow.SetActive(true);
            downArrow.SetActive(false);
        }
        else
        {
            upArrow.SetActive(false);
            downArrow.SetActive(true);
        }
        moveState = newState;
    }

    public void UpdateDisplayFloorNumber(int newValue)
    {

        // Every entry is visited, so all entries matching newValue are shown; if none match, every
        // sprite is hidden.
        foreach (var k in floorNumbers)
        {
            if (k.floorNumber != newValue)
            {
                k.floorNumberSprite.SetActive(false);
            }
            else
            {
                k.floorNumberSprite.SetActive(true);
            }
        }
    }

    void Update()
    {

    }
}
