/*
 * Declares an empty singleton class that adds no members.
 */
using UnityEngine;

using GameSparks.Api.Responses;

public class InventoryData : Singleton<InventoryData>
{
}
