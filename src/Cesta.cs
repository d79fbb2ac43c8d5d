/*
 * Moves a basket between preset spots and reports hits through onScore. An object tagged "cubo"
 * counts as true. Any other object that leaves from below counts as false, and after that the lid
 * closes and the basket moves to a new spot after a delay.
 */
using UnityEngine;

public class Cesta : MonoBehaviour
{
    public Collider _tampa;
    public Transform _poste;

    public Transform[] _positions;
    /// <summary>
    /// Index into _positions of the spot the pole is moving toward.
    /// </summary>
    private int _IDpositions;

    public System.Action<bool> onScore;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "cubo")
        {
            // The object is hidden, not destroyed.
            other.gameObject.SetActive(false);
            if (onScore != null)
                onScore(true);
        }
        else
            _tampa.enabled = false;
    }

    public void UpdateInGame()
    {
        if (_poste != null)
            _poste.position = Vector3.Lerp(_poste.position, _positions[_IDpositions].position, Time.deltaTime * 10);
    }

    void FecharTampa()
    {
        _tampa.enabled = true;
    }

    void MoverCesta()
    {
        if (_poste != null)
        {
            int ID = Random.Range(0, _positions.Length);
            // Rolls again until the spot differs from the current one. With only one spot, the
            // loop is skipped.
            while (_IDpositions == ID && _positions.Length > 1)
            {
                ID = Random.Range(0, _positions.Length);
            }
            _IDpositions = ID;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // An object leaving above the basket's origin went back out the top, so the lid closes at
        // once and nothing is scored.
        if (transform.position.y < other.transform.position.y)
        {
            FecharTampa();
            return;
        }
        if (other.tag != "cubo")
        {
            // FecharTampa and MoverCesta are called by name as strings, so renaming them breaks
            // these calls.
            Invoke("FecharTampa", 0.5f);

            Invoke("MoverCesta", 0.5f);
            if (onScore != null)
                onScore(false);
        }
    }
}
