/*
 * Holds the weapon slot objects, leaves only one active at a time, and changes it on mouse-wheel
 * scroll while the player is alive and the game is unpaused. Weapons call SwitchToSlot to force a
 * given slot.
 */
using UnityEngine;

public class gunshwith : MonoBehaviour
{
    public GameObject[] slots; // Tablica obiektów slotów
    private int currentSlotIndex = 0; // Indeks obecnego slotu
    private pauseMenu pause;
    private PlayerStatsUi playerStatsUi;
    void Start()
    {
        EquipSlot(currentSlotIndex);

        pause = GetComponent<pauseMenu>();
        playerStatsUi = GetComponent<PlayerStatsUi>();
   
    }

    void Update()
    {
        if(!playerStatsUi.isDead&&!pause.isPaused)
        {
            // Sprawdz czy koło myszy w górę czy w dół
            float scrollValue = Input.GetAxis("Mouse ScrollWheel");
            // Any scroll amount becomes a single step, so a fast flick moves one slot per frame.
            if (scrollValue != 0f)
            {
                // Przelicz wartość scrollowania na 1 lub -1
                scrollValue = scrollValue > 0f ? 1 : -1;
            }
            int newSlotIndex = currentSlotIndex;
            // Przelacz slot w górę lub w dół
            if (scrollValue != 0f)
            {
                newSlotIndex = GetNextSlot(newSlotIndex, (int)scrollValue);
            }
            // Jeżeli znaleziono nowy slot, wyposaz go
            if (newSlotIndex != currentSlotIndex)
            {
                EquipSlot(newSlotIndex);
            }
        }
       
    }

    int GetNextSlot(int currentIndex, int delta)
    {
        // Stepping down from 0 wraps to the end: currentIndex becomes slots.Length, so with 4
        // slots the candidate is 3. Slots without an active HasWeapon are skipped by recursing one
        // step further, so with 4 slots, going up from 3 tries slot 0 and then slot 1.
        if (currentIndex == 0&&delta<0)
        {
            currentIndex = slots.Length;
        }
        int nextIndex = (currentIndex + delta) % slots.Length;
        HasWeapon slot = slots[nextIndex].GetComponent<HasWeapon>();
        if (slot != null && slot.IsWeaponActive)
        {
            return nextIndex;
        }
        return GetNextSlot(currentIndex + delta, delta);
    }

    void EquipSlot(int index)
    {
        foreach (GameObject slot in slots)
        {
            slot.SetActive(false);
        }

        slots[index].SetActive(true);
        currentSlotIndex = index;
    }

    public void SwitchToSlot(int slotIndex)
    {
        if (slotIndex >= 0 && slotIndex < slots.Length)
        {
            EquipSlot(slotIndex);
        }
        else
        {
            Debug.LogWarning("Index out of range!");
        }
    }
}
