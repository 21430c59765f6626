/*
 * Handler signature that takes a drop zone and the character dropped there.
 */
namespace App4.Core
{
    public delegate void WaitingRoomDropAction(WaitingRoomDropZone dropZone, WaitingRoomCharacter character);
}
