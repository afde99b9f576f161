/*
 * Plain data holder for a skill effect: its find method, centre coordinate, collectable children
 * and match type.
 */
using PelviRio;
using DG.Tweening;
using JsonFx.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.Core
{
    public class SkillFXArg
    {
        public FindBlockMethods Method;
        public Coordinate Center;
        public List<ICollectable> Children;
        public MatchType MatchType;
    }
}
