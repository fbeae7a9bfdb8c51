/*
 * Routes a message of any type to every registered observer that implements IHandle for that same
 * type, in registration order, and skips the rest. The demo registers three observers, then raises
 * an int and a string.
 */
using System;
using System.Collections.Generic;

namespace EventAggregator
{
    class Program
    {
        static void Main(string[] args)
        {
            var eventAggregator = new EventAggregator();
            eventAggregator.AddObserver(new ObserverA());
            eventAggregator.AddObserver(new ObserverB());
            eventAggregator.AddObserver(new ObserverC());
            // Prints B then C; A handles only strings, so it is skipped.
            eventAggregator.Raise<int>(42);
            eventAggregator.Raise<string>("Hello World!");
            Console.ReadKey();
        }
    }

    class ObserverA : IHandle<string>
    {
        public void Handle(string message)
        {
            Console.WriteLine("A Msg: {0}", message);
        }
    }

    class ObserverB : IHandle<int>
    {
        public void Handle(int message)
        {
            Console.WriteLine("B Msg: {0}", message);
        }
    }

    /// <summary>
    /// Implements both interfaces, so both raised messages reach it.
    /// </summary>
    class ObserverC : IHandle<int>, IHandle<string>
    {
        public void Handle(string message)
        {
            Console.WriteLine("C Msg: {0}", message);
        }

        public void Handle(int message)
        {
            Console.WriteLine("C Msg: {0}", message);
        }
    }
    
    class EventAggregator
    {
        public void AddObserver(object obj)
        {
            mObservers.Add(obj);
        }

        public void RemoveObserver(object obj)
        {
            // Removes only the first equal entry; an observer added twice stays registered once.
            mObservers.Remove(obj);
        }

        public void Raise<T>(T message)
        {
            foreach (var observer in mObservers)
            {
                // The as cast yields null for observers without IHandle of this type, so they are
                // skipped rather than throwing.
                var handler = observer as IHandle<T>;
                if (handler == null) continue;
                handler.Handle(message);
            }
        }

        private List<object> mObservers = new List<object>();
    }

    interface IHandle<T>
    {
        void Handle(T message);
    }
}
