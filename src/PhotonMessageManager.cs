/*
 * Wraps the PhotonView on the same GameObject and controls how it syncs the object's transform.
 * The view is fetched on first use and cached. The position and rotation methods read or rewrite
 * the view's transform serialization option. They keep the transform on the observed list while
 * either position or rotation is synced, and take it off when only scale remains. The message,
 * input and snapshot methods have empty bodies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PhotonMessageManager : Photon.PunBehaviour, MessageManager
{
    private PhotonView _pv;
    /// <summary>
    /// Looked up again on each access while GetComponent returns null, then cached.
    /// </summary>
    public PhotonView pv
    {
        get
        {
            if(_pv == null)
            {
                _pv = this.GetComponent<PhotonView>();
            }
            return _pv;
        }
    }

    void Start()
    {
    }
    public void SetVirtualComunicationComponent()
    {
        Start();
    }
    public object GetVirtualComunicationComponent()
    {
        return pv;
    }
    public bool isMine()
    {
        return pv.isMine;
    }

    /// <summary>
    /// Creates the list if it is missing and skips a component that is already present. A null
    /// first slot is reused instead of appending, so [null] becomes [transform]. Syncing is
    /// switched on as UnreliableOnChange only when it was Off.
    /// </summary>
    void AddObservedComponent(Component toAdd)
    {
        if(pv.ObservedComponents == null)
            pv.ObservedComponents = new List<Component>();
        
        if (!pv.ObservedComponents.Contains(toAdd))
        {
            if (pv.ObservedComponents.Count > 0)
            {
                if (pv.ObservedComponents[0] == null)
                {
                    pv.ObservedComponents[0] = toAdd;
                }
                else
                    pv.ObservedComponents.Add(toAdd);
            }
            else
                pv.ObservedComponents.Add(toAdd);
        }

        if (pv.synchronization == ViewSynchronization.Off)
            pv.synchronization = ViewSynchronization.UnreliableOnChange;
    }
    /// <summary>
    /// Besides answering, this registers the transform as observed whenever the answer is true.
    /// </summary>
    public bool shouldUpdatePosition()
    {
        if(pv.onSerializeTransformOption == OnSerializeTransform.PositionAndRotation ||
            pv.onSerializeTransformOption == OnSerializeTransform.OnlyPosition ||
            pv.onSerializeTransformOption == OnSerializeTransform.All)
        {
            AddObservedComponent(this.transform);
            return true;
        }

        return false;
    }
    /// <summary>
    /// Enabling adds position to the current option: OnlyScale becomes OnlyPosition and
    /// OnlyRotation becomes PositionAndRotation. Disabling takes position away: PositionAndRotation
    /// and All become OnlyRotation, and OnlyPosition becomes OnlyScale. OnlyScale acts as the
    /// nothing-synced state, so reaching or staying in it removes the transform from the observed
    /// list.
    /// </summary>
    public void updatePositionValue( bool val)
    {
        if (val)
        {
            AddObservedComponent(this.transform);
            switch(pv.onSerializeTransformOption)
            {
                case OnSerializeTransform.PositionAndRotation:
                case OnSerializeTransform.OnlyPosition:
                case OnSerializeTransform.All:
                    break;
                 case OnSerializeTransform.OnlyScale:
                    pv.onSerializeTransformOption = OnSerializeTransform.OnlyPosition;
                    break;
                case OnSerializeTransform.OnlyRotation:
                    pv.onSerializeTransformOption = OnSerializeTransform.PositionAndRotation;
                    break;
            }
        }
        else
        {
            // Example: starting from All, disabling position gives OnlyRotation, and a following
            // updateRotationValue(false) gives OnlyScale with the transform removed.
            switch (pv.onSerializeTransformOption)
            {
                case OnSerializeTransform.PositionAndRotation:
                    pv.onSerializeTransformOption = OnSerializeTransform.OnlyRotation;
                    break;
                case OnSerializeTransform.OnlyPosition:
                    pv.onSerializeTransformOption = OnSerializeTransform.OnlyScale;
                    if(pv.ObservedComponents.Contains(this.transform))
                    {
                        pv.ObservedComponents.Remove(this.transform);
                    }
                    break;
                case OnSerializeTransform.All:
                    pv.onSerializeTransformOption = OnSerializeTransform.OnlyRotation;
                    break;
                case OnSerializeTransform.OnlyScale:
                    if (pv.ObservedComponents.Contains(this.transform))
                    {
                        pv.ObservedComponents.Remove(this.transform);
                    }
                    break;
                case OnSerializeTransform.OnlyRotation:
                    pv.onSerializeTransformOption = OnSerializeTransform.OnlyRotation;
                    break;
            }
        }
    }
    /// <summary>
    /// As with shouldUpdatePosition, a true answer also registers the transform.
    /// </summary>
    public bool shouldUpdateRotation()
    {
        if(pv.onSerializeTransformOption == OnSerializeTransform.PositionAndRotation ||
            pv.onSerializeTransformOption == OnSerializeTransform.OnlyRotation ||
            pv.onSerializeTransformOption == OnSerializeTransform.All)
        {
            AddObservedComponent(this.transform);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Mirrors updatePositionValue for rotation. Enabling turns OnlyScale into OnlyRotation, and
    /// OnlyPosition into PositionAndRotation. Disabling turns All and PositionAndRotation into
    /// OnlyPosition, and OnlyRotation into OnlyScale with the transform removed.
    /// </summary>
    public void updateRotationValue( bool val)
    {
       
        if (val)
        {
            AddObservedComponent(this.transform);
            switch (pv.onSerializeTransformOption)
            {
                case OnSerializeTransform.All:
                case OnSerializeTransform.OnlyRotation:
                    break;
                case OnSerializeTransform.OnlyScale:
                    pv.onSerializeTransformOption = OnSerializeTransform.OnlyRotation;
                    break;
                case OnSerializeTransform.PositionAndRotation:
                case OnSerializeTransform.OnlyPosition:
                    pv.onSerializeTransformOption = OnSerializeTransform.PositionAndRotation;
                    break;
            }
        }
        else
        {
            switch (pv.onSerializeTransformOption)
            {
                case OnSerializeTransform.All:
                    pv.onSerializeTransformOption = OnSerializeTransform.OnlyPosition;
                    break;
                case OnSerializeTransform.OnlyRotation:
                    pv.onSerializeTransformOption = OnSerializeTransform.OnlyScale;
                    if(pv.ObservedComponents.Contains(this.transform))
                    {
                        pv.ObservedComponents.Remove(this.transform);
                    }
                    break;
                case OnSerializeTransform.OnlyScale:
                    if (pv.ObservedComponents.Contains(this.transform))
                    {
                        pv.ObservedComponents.Remove(this.transform);
                    }
                    break;
                case OnSerializeTransform.PositionAndRotation:
                    pv.onSerializeTransformOption = OnSerializeTransform.OnlyPosition;
                    break;
                case OnSerializeTransform.OnlyPosition:
                    pv.onSerializeTransformOption = OnSerializeTransform.OnlyPosition;
                    break;
            }
        }
    }
    public void SendInput()
    {
    }
    public void OnRecieveInput()
    {
    }

    public void SendMessage()
    {
    }
    public void OnRecieveMessage()
    {
    }

    public void SendSnapshot()
    {
    }
    public void OnRecieveSnapshot()
    {
    }
}
