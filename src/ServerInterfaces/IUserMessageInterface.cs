/*
 * Declares a single-instance collection of user messages. It supports adding, counting by type,
 * listing all, clearing, and fetching the last error, which is nullable.
 */
using System.Collections.Generic;
using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.ServerInterfaces;

public interface IUserMessageInterface: IApiSingleInstance
{
    int Count(UserMessageType type);
    void Clear();
    UserMessage? GetLastError();
    List<UserMessage> GetAll();
    void Add(UserMessage message);
}
