/*
 * Names the data files Chats, Items and Consume.
 */
using UnityEngine;

public enum DataFile
{
    Chats,
    Items,
    Consume
}
