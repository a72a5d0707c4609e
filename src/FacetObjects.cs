/*
 * Plain data holder for one facet's number, name, value, modifiers and sign flag.
 */
using UnityEngine;

public class FacetObjects {
    public int		fNumber;
    public string	fName			= "none";
    public float	fValue, fCorrelationModifier, fElasticity;
    public bool		fPosNeg;
}
