/*
 * A common disposable contract for media objects. It exposes three change events and transport
 * commands, each paired with a Can flag. Integer properties cover position, length, volume, step
 * sizes, timer interval and a marker range. InterfaceType reports which MediaInterfaceType backend
 * serves the instance.
 */
using System;

namespace Valrozo.CYREZA.WinAPI.MMedia {

  public interface ICXMMGen:IDisposable {

    event PositionChangedEventHandler PositionChangedEvent;
    event LengthChangedEventHandler LengthChangedEvent;
    event StateChangedEventHandler StateChangedEvent;
    void ClosePlayer();

    MediaInterfaceType InterfaceType { get;}

    int TimerInterval { get;set;}
    int ShortStep { get;set;}
    int LongStep { get;set;}
    bool StopToStart { get;set;}
    bool IsOpen { get;}
    string FileName { get;set;}
    string FileSpecsInfo {get;}
    int Length { get;}
    int Volume { get;set;}
    int Position { get;set;}
    /// <summary>
    /// MarkerStart and MarkerEnd are plain ints beside the MarkersActive switch; the interface
    /// itself sets no rule on their order or range.
    /// </summary>
    bool MarkersActive{get;set;}
    int MarkerStart { get;set;}
    int MarkerEnd { get;set;}
    bool Paused { get;}
    bool Playing { get;}
    bool InLoop { get;}
    bool InRun { get;}
    bool CanPlay { get;}
    bool CanPause { get;}
    bool CanStop { get;}
    bool CanWind { get;}
    bool CanMovePosition { get;}
    bool CanLoop { get;}
    void Play();
    void Pause();
    void Stop();
    void Wind(bool forward, bool fast);
    void MoveToStart();
    void MoveToEnd();
    void PlayLoop();

  }//interface ICXMMGen
}// namespace Valrozo.CYREZA.WinAPI.MMedia
