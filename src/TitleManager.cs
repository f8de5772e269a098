/*
 * Scene behaviour that stores itself in a static slot on Awake, so the title manager can find its
 * game object and destroy it.
 */
using System;
using UnityEngine;

    public class TitleManager : MonoBehaviour
    {
        public static TitleManager mInstance = null;

        public static TitleManager Instance
        {
            get { return mInstance; }
        }

        void Awake()
        {
            mInstance = this;
        }

        public void Destruct()
        {
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }
