/*
 * Keeps named lists of prefab variants in an asset and spawns copies of them by name through
 * static methods. The first registry asset to be enabled becomes the shared instance, and each
 * lookup goes through FindRegister, which refreshes a name-to-register Hashtable before reading
 * it. An unknown name, a register with no variants, or no enabled instance makes Spawn return null
 * and GetVariantCount return 0. The Spawn overloads differ in how the variant is picked (random or
 * clamped index) and what they set on the copy: position, rotation, force, torque, or a message
 * carrying the variant id.
 */
using UnityEngine;
using System.Collections;

public class ObjectRegistry : ScriptableObject
{
    [System.Serializable]
    public class ObjectVariant
    {
        public GameObject gameObject;
        public int variantId;        
        
        /// <summary>
        /// A variantId of -1 tells the indexed Spawn to send the requested index instead.
        /// </summary>
        public ObjectVariant(GameObject argGameObject)
        {
            gameObject = argGameObject;
            variantId = -1;
        }
    }
    
    [System.Serializable]
    public class ObjectRegister
    {
        public string name;        
        public ObjectVariant[] variants;
        
        public GameObject[] gameObjects;
        public int[] variantIds;
        
        public string variantMessage;
        
        /// <summary>
        /// NonSerialized keeps this flag out of saved data, so it is false after loading.
        /// </summary>
        [System.NonSerialized]
        public bool expanded;
        
        public ObjectRegister(string argName)
        {
            name = argName;
            variants = null;
        }
        
        public ObjectVariant GetObject()
        {
            if (variants == null || variants.Length == 0)
            {
                return null;
            }
            
            // Random.Range with int arguments excludes the upper bound, so any index from 0 to
            // Length - 1 can be picked.
            return variants[Random.Range(0, variants.Length)];
        }
        
        public ObjectVariant GetObject(int argVariant)
        {
            if (variants == null || variants.Length == 0)
            {
                return null;
            }

            // Out-of-range requests are clamped: with 3 variants, -2 gives index 0 and 7 gives
            // index 2.
            int variant = Mathf.Clamp(argVariant, 0, variants.Length - 1);

            return variants[variant];
        }
        
        public int GetObjectVariants()
        {
            if (variants == null)
            {
                return 0;
            }
            
            return variants.Length;
        }
    }
    
    /// <summary>
    /// Set by the first registry to run OnEnable; the static methods read only this one.
    /// </summary>
    private static ObjectRegistry _instance = null;
    
    public ObjectRegister[] registers; 
    
    /// <summary>
    /// HashTable of registered game objects.
    /// </summary>
    private Hashtable _registers;
    
    private static ObjectRegister FindRegister(string argName)
    {
        if (_instance != null && _instance.registers != null)
        {
            _instance.HashRegister();
            
            if (!_instance._registers.Contains(argName))
            {
                // After this log the Hashtable indexer yields null for the missing name, which
                // callers treat as no register.
                Debug.Log(argName + " does not exist in the object registry");
            }
            
            return (ObjectRegister)_instance._registers[argName];
        }
        
        return null;
    }
    
    /// <summary>
    /// Returns 0 for an unknown name or when no registry is enabled.
    /// </summary>
    public static int GetVariantCount(string argName)
    {
        ObjectRegister register = FindRegister(argName);
        
        if (register != null && register.variants != null)
        {
            return register.GetObjectVariants();
        }
        
        return 0;
    }
    
    public static GameObject Spawn(string argName)
    {
        ObjectRegister register = FindRegister(argName);
        
        if (register != null && register.variants != null && register.variants.Length > 0)
        {
            // Spawning by name alone picks a random variant and keeps the prefab's own position
            // and rotation.
            return (GameObject)Object.Instantiate(register.GetObject().gameObject);
        }
        
        return null;
    }
    
    public static GameObject Spawn(string argName, int argVariant)
    {
        ObjectRegister register = FindRegister(argName);
        
        if (register != null && register.variants != null && register.variants.Length > 0)
        {
            ObjectVariant variantInfo = register.GetObject(argVariant);
            
            GameObject variant = (GameObject)Object.Instantiate(variantInfo.gameObject);
            
            if (register.variantMessage != string.Empty) {
                // With 3 variants and argVariant 5, index 2 is spawned; if its variantId is -1 the
                // message carries 5, otherwise the stored id.
                bbMessageUtility.Send(variant, register.variantMessage, new object[] { variantInfo.variantId < 0? argVariant : variantInfo.variantId });
            }
            
            return variant;
        }
        
        return null;
    }
    
    public static GameObject Spawn(string argName, Vector3 argPosition)
    {
        ObjectRegister register = FindRegister(argName);
        
        if (register != null && register.variants != null && register.variants.Length > 0)
        {
            GameObject gameObject = register.GetObject().gameObject;
            
            // The copy takes the prefab's own rotation at the given position.
            return (GameObject)Object.Instantiate(gameObject, argPosition, gameObject.transform.rotation);
        }
        
        return null;
    }
    
    public static GameObject Spawn(string argName, Vector3 argPosition, Quaternion argRotation)
    {           
        ObjectRegister register = FindRegister(argName);
        
        if (register != null && register.variants != null && register.variants.Length > 0)
        {
            return (GameObject)Object.Instantiate(register.GetObject().gameObject, argPosition, argRotation);
        }
        
        return null;
    }
    
    public static GameObject Spawn(string argName, Vector3 argPosition, Quaternion argRotation, Vector3 argForce)
    {   
        ObjectRegister register = FindRegister(argName);
        
        if (register != null && register.variants != null && register.variants.Length > 0)
        {
            GameObject gameObject = (GameObject)Object.Instantiate(register.GetObject().gameObject, argPosition, argRotation);
            
            if (gameObject.rigidbody != null)
            {
                // AddForce here uses the default force mode, applied once to the new body.
                gameObject.rigidbody.AddForce(argForce);
            }
            
            return gameObject;
        }
        
        return null;
    }
    
    public static GameObject Spawn(string argName, Vector3 argPosition, Quaternion argRotation, Vector3 argForce, Vector3 argTorque)
    {   
        ObjectRegister register = FindRegister(argName);
        
        if (register != null && register.variants != null && register.variants.Length > 0)
        {
            GameObject gameObject = (GameObject)Object.Instantiate(register.GetObject().gameObject, argPosition, argRotation);
            
            if (gameObject.rigidbody != null)
            {
                gameObject.rigidbody.AddForce(argForce);
                gameObject.rigidbody.AddTorque(argTorque);
            }

            return gameObject;
        }
        
        return null;
    }
    
    /// <summary>
    /// Creates one copy of every non-null variant and destroys it 0.1 seconds later; it reads
    /// _instance and each register's variants directly, so an enabled registry is needed first.
    /// </summary>
    public static void Precache()
    {   
        for (int i = 0; i < _instance.registers.Length; i++)
        {
            ObjectRegister register = _instance.registers[i];
            foreach (ObjectVariant variant in register.variants)
            {
                if (variant.gameObject == null)
                {
                    Debug.LogWarning(register.name + " has null gameObjects, consider deletion", _instance);
                    continue;
                }

                GameObject obj = (GameObject)Object.Instantiate(variant.gameObject);
                Object.Destroy(obj, 0.1f);
            }
        }
    }
    
    void OnEnable()
    {
        if (_instance == null)
        {
            _instance = this;
        }

        // Every enabled registry hashes its own registers, even when it is not the shared
        // instance.
        HashRegister();
    }
    
    void HashRegister()
    {
        // && binds tighter than ||. It skips the rebuild when registers is null, or when a hash
        // exists whose count matches the register count. Otherwise the hash is rebuilt from
        // scratch, so a resized array or a duplicate name is hashed again.
        if (_registers != null && _registers.Count == registers.Length ||
            registers == null)
        {
            return;
        }
        
        _registers = new Hashtable();
        foreach (ObjectRegister register in registers)
        {
            // When two registers share a name, the first one in the array is kept.
            if (_registers.Contains(register.name)) 
            {
                continue;
            }

            _registers.Add(register.name, register);
        }
    }
}
