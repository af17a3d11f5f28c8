// Stand-in for the DOTween plug-in's DOTweenAnimation (an asset-store plug-in that can't be had
// here): a move of its own transform by a set offset, played forward and back frame by frame.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Moves its transform from where it starts to start + Offset over Duration seconds, and back.
    /// </summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public Vector3 Offset;
        public float Duration = 0.3f;
        private Vector3 start;
        private float progress;
        private int direction;

        private void Awake()
        {
            start = transform.localPosition;
        }

        public void DOPlayForward() => direction = 1;

        public void DOPlayBackwards() => direction = -1;

        private void Update()
        {
            if (direction == 0) return;
            progress = Math.Clamp(progress + direction * Time.deltaTime / Duration, 0, 1);
            transform.localPosition = start + Offset * progress;
            if (progress == 0 || progress == 1) direction = 0;
        }
    }
}
