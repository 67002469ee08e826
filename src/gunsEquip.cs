using UnityEngine;

/// <summary>
/// Slot inventory that builds liczbaSlotow placeholder objects at Start, replacing any inspector
/// array.
/// </summary>
public class gunsEquip : MonoBehaviour
{
    public int liczbaSlotow = 20; // Liczba slotów w ekwipunku
    public GameObject[] sloty; // Tablica obiektów slotów

    private int obecnySlot = 0; // Indeks obecnego slotu

    private void Start()
    {
        InicjalizujEkwipunek();
    }

    private void InicjalizujEkwipunek()
    {
        // Zainicjalizuj tablicę slotów
        sloty = new GameObject[liczbaSlotow];

        // Inicjalizuj obiekty slotów jako puste obiekty gry
        for (int i = 0; i < liczbaSlotow; i++)
        {
            sloty[i] = new GameObject("Slot" + i);
        }
        // Ustaw początkowy aktywny slot
        AktywujSlot(obecnySlot);
    }

    private void Update()
    {
        // Sprawdź zmianę koła myszy do przewijania slotów
        float scrollValue = Input.GetAxis("Mouse ScrollWheel");
        if (scrollValue != 0)
        {
            PrzelaczSloty((int)Mathf.Sign(scrollValue));
        }
    }

    private void PrzelaczSloty(int kierunek)
    {
        // Przewiń sloty w wyznaczonym kierunku
        int nowySlot = obecnySlot + Mathf.RoundToInt(Mathf.Sign(kierunek));

        // Poszukaj następnego pustego slotu
        while (nowySlot >= 0 && nowySlot < liczbaSlotow && (sloty[nowySlot] == null || !SlotPusty(nowySlot)))
        {
            nowySlot += Mathf.RoundToInt(Mathf.Sign(kierunek));
        }

        // Ogranicz rozmiar slotów
        nowySlot = Mathf.Clamp(nowySlot, 0, liczbaSlotow - 1);

        // Jeżeli znaleziono pusty slot, aktywuj go
        if (nowySlot != obecnySlot)
        {
            AktywujSlot(nowySlot);
        }
    }

    /// <summary>
    /// A slot is activated only if it is non-null and holds no item.
    /// </summary>
    private void AktywujSlot(int indeksSlotu)
    {
        // Dezaktywuj wszystkie sloty
        for (int i = 0; i < liczbaSlotow; i++)
        {
            if (sloty[i] != null)
            {
                sloty[i].SetActive(false);
            }
        }

        // Aktywuj wybrany slot, jeżeli istnieje
        if (sloty[indeksSlotu] != null && SlotPusty(indeksSlotu))
        {
            sloty[indeksSlotu].SetActive(true);
            obecnySlot = indeksSlotu;
            Debug.Log(string.Format("Aktywowano slot {0}", indeksSlotu));
        }
    }

    private bool SlotPusty(int indeksSlotu)
    {
        // Sprawdź, czy slot nie zawiera przedmiotu
        return sloty[indeksSlotu].transform.childCount == 0;
    }
}
