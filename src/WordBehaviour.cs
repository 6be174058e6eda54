/*
 * Adds no members to WordAbstractBehaviour.
 */
using UnityEngine;

public class WordBehaviour : WordAbstractBehaviour
{

}
