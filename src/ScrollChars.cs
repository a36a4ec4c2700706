/*
 * Character list scroll; all its behaviour comes unchanged from ScrollItems.
 */
using UnityEngine;

public class ScrollChars : ScrollItems
{
}
