using UnityEngine;

/// <summary>
/// Moves the object up by wysokoscSkoku, then lowers it at szybkoscOpadania units per second back
/// to its starting local position.
/// </summary>
public class jumpAnim : MonoBehaviour
{
    public float wysokoscSkoku = 2f;         // Jak wysoko skacze obiekt
    public float szybkoscOpadania = 5f;      // Szybkość, z jaką obiekt wraca na miejsce
    private Vector3 pozycjaPoczatkowa;       // Początkowa pozycja obiektu
    private bool czySkacze = false;          // Zabezpieczenie przed spamowaniem

    void Start()
    {
        pozycjaPoczatkowa = transform.localPosition; // Zapisz pierwotną pozycję lokalną
    }

    public void skokAktywacja()
    {
        // czySkacze blocks a new hop until the current one ends.
        if (!czySkacze)
        {
            StartCoroutine(Skok());
        }
    }

    System.Collections.IEnumerator Skok()
    {
        czySkacze = true;
        transform.localPosition += Vector3.up * wysokoscSkoku; // Podskocz w lokalnym układzie
        yield return new WaitForSeconds(0.05f);

        // The fall may overshoot in one frame; the assignment after the loop snaps the position
        // back exactly.
        while (transform.localPosition.y > pozycjaPoczatkowa.y)
        {
            transform.localPosition -= Vector3.up * Time.deltaTime * szybkoscOpadania; // Opadaj
            yield return null; // Czekaj do następnej ramki
        }

        transform.localPosition = pozycjaPoczatkowa; // Ustaw dokładną pierwotną pozycję lokalną
        czySkacze = false;
    }
}
