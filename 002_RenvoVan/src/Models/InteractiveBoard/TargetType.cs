/*
 * Names who a message reaches: a single target, one school, or every target.
 */
using System;

namespace RenvoVan.Models.InteractiveBoard
{
    public enum TargetType
    {
        Single,
        BroadcastSchool,
        BroadcastAll
    }
}
