/*
 * Observer list: NotifyChanged calls CheckState on each attached SMObserver in attach order.
 */
using UnityEngine;
using System.Collections.Generic;

public class SMSubject
{
    List<SMObserver> _observers = new List<SMObserver>();

    public SMSubject()
    {

    }

    public void Attach(SMObserver o)
    {
        // No duplicate check, so an observer attached twice is notified twice.
        _observers.Add( o );
    }

    public void Detach(SMObserver o)
    {
        _observers.Remove( o );
    }

    public void NotifyChanged()
    {
        foreach( SMObserver o in _observers )
        {
            o.CheckState();
        }
    }
}
