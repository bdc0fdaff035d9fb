/*
 * Gives any component type one static instance. The first read searches the scene, and if nothing
 * is found it adds the component to a new empty GameObject. Later reads return the cached
 * reference until Unity's null check reports it destroyed.
 */
using UnityEngine;

namespace BravoBex
{
    public class SingletonPattern<GComponent> : MonoBehaviour where GComponent : Component
    {

        protected static GComponent _instance;

        public static GComponent Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<GComponent>();
                    if (_instance == null)
                    {
                        GameObject obj = new GameObject();
                        _instance = obj.AddComponent<GComponent>();
                    }
                }

                return _instance;
            }
        }

        protected void Awake()
        {
        }
    }
}
