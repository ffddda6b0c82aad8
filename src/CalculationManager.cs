/*
 * Holds the current calculation type; the enum has only None.
 */
using UnityEngine;

public class CalculationManager : MonoBehaviour
{
    public enum CalculationTypes
    {
        None
    }

    public static CalculationTypes currentCalculationType;
}
