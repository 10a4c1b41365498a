/*
 * A serializable class with no members, so instances carry no data.
 */
using System;

[Serializable]
public class Mission
{
}
