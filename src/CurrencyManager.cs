/*
 * Caches the player's four currency balances from GameSparks and tells listeners through
 * onCurrencyUpdated. UpdateCurrency reads the balances from an account details request.
 * GrantCurrency and ConsumeCurrency send a GameSparks log event; on success they report coin and
 * cartridge amounts as Google Play Games events and refresh the balances. Both also refresh right
 * after sending, without waiting for the reply.
 */
using GameSparks.Api.Responses;
using GooglePlayGames;
using UnityEngine;

public class CurrencyManager : Singleton<CurrencyManager>
{
    public int Coin
    {
        get { return m_coin; }
    }

    public int Cartridge
    {
        get { return m_cartridge; }
    }

    public int Soda
    {
        get { return m_soda; }
    }

    public int Fame
    {
        get { return m_fame; }
    }

    int m_coin;
    int m_cartridge;
    int m_soda;
    int m_fame;

    public System.Action onCurrencyUpdated;

    public void UpdateCurrency(){
        new GameSparks.Api.Requests.AccountDetailsRequest().Send((GameSparks.Api.Responses.AccountDetailsResponse response) =>
        {
            if (!response.HasErrors)
            {
                // GetLong returns a nullable, so a missing currency key makes .Value throw inside
                // this callback; the long is then cast down to int.
                m_coin = (int)response.Currencies.GetLong("COIN").Value;
                m_cartridge = (int)response.Currencies.GetLong("CARTRIDGE").Value;
                m_soda = (int)response.Currencies.GetLong("SODA").Value;
                m_fame = (int)response.Currencies.GetLong("FAME").Value;
                // Also refreshes the shared account level, with 1 when unset, so a level change
                // arrives along with the balances.
                AccountData.Instance.level = response.ScriptData.GetInt("level") ?? 1;

                if (onCurrencyUpdated != null)
                    onCurrencyUpdated();
   
            }
            else
            {
                Debug.Log("Error Retrieving Account Details...");
            }
        });
    }

    public void GrantCurrency(int amount, CurrencyType currencyType)
    {
        // The server ID is the enum value plus one, so the enum member with value 0 is sent as ID
        // 1.
        int currencyID = (int)currencyType+1;

        Debug.Log("Granting CURRENCY VALUE" + amount + " " + currencyType);

        new GameSparks.Api.Requests.LogEventRequest()
            .SetEventKey("GRANT_CURRENCY")
            .SetEventAttribute("ID", currencyID)
            .SetEventAttribute("AMOUNT", amount)
            .SetEventAttribute("REASON", "Granting")
            .Send((response) => {
                if (!response.HasErrors)
                {
                    Debug.Log("ID:  " + currencyID + " granted");

                    // Only coin and cartridge amounts are reported to Google Play Games; other
                    // currencies are granted without an event.
                    if (currencyType == CurrencyType.COIN)
                    {
                        PlayGamesPlatform.Instance.Events.IncrementEvent
                            ("YOUR_GPGS_EVENT_ID_COINS_EARNED", (uint)amount);
                    }
                    else if (currencyType == CurrencyType.CARTRIDGE)
                    {
                        PlayGamesPlatform.Instance.Events.IncrementEvent
                            ("YOUR_GPGS_EVENT_ID_AMMO_COLLECTED", (uint)amount);

                    }

                    UpdateCurrency();
                }
                else
                {
                    Debug.Log("Error saving grant gold");
                }        
            });
        // Runs without waiting for the grant reply, so it can still read the old balance; the
        // UpdateCurrency in the callback picks up the change.
        UpdateCurrency();
    }

    public void ConsumeCurrency(int amount, CurrencyType currencyType)
    {
        int currencyID = (int)currencyType + 1;
        new GameSparks.Api.Requests.LogEventRequest()
            .SetEventKey("CONSUME_CURRENCY")
            .SetEventAttribute("ID", currencyID)
            .SetEventAttribute("AMOUNT", amount)
            .Send((response) => {
                if (!response.HasErrors)
                {
                    if (currencyType == CurrencyType.COIN)
                    {
                        PlayGamesPlatform.Instance.Events.IncrementEvent
                            ("YOUR_GPGS_EVENT_ID_COINS_SPENT", (uint)amount);
                    }
                    else if (currencyType == CurrencyType.CARTRIDGE)
                    {
                        PlayGamesPlatform.Instance.Events.IncrementEvent
                            ("YOUR_GPGS_EVENT_ID_AMMO_SPENT", (uint)amount);

                    }

                    UpdateCurrency();
                }
                else
                {
                    Debug.Log("Error saving debit " + currencyType);
                }
                
            });
        // As in GrantCurrency, this refresh does not wait for the debit, and the callback's
        // UpdateCurrency shows the result.
        UpdateCurrency();
    }


}
