/*
 * Checks what DataTransmission and ServerExamination send to the server process started by
 * GameServerFixture, by matching the request lines it prints. Each test loads a "Log" scene with
 * one DataTransmission whose auto and transmission flags it sets. It starts coroutines on that
 * object and runs a few frames, then asserts on request text and on how many times the static
 * SuccessAction ran.
 */
using System;
using System.Collections.Generic;
using ActTransmission;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ServerLogTests : IClassFixture<GameServerFixture>
{
    private readonly GameServerFixture server;
    private DataTransmission sender;

    public ServerLogTests(GameServerFixture server)
    {
        this.server = server;
        EngineHost.Reset();
    }

    /// <summary>Loads a scene holding one DataTransmission object with the given inspector flags.</summary>
    private void LoadSender(bool auto, bool transmission)
    {
        EngineHost.RegisterScene("Log", () =>
        {
            sender = new GameObject("DataTransmission").AddComponent<DataTransmission>();
            sender.auto = auto;
            sender.transmission = transmission;
        });
        SceneManager.LoadScene("Log");
        // Two frames let the object's start-up work, such as the automatic install check, finish
        // before anything is asserted.
        EngineHost.Frames(2);
    }

    [Fact]
    public void TheLogPostAndTheMemberCheckUploadReachTheServer()
    {
        LoadSender(true, true);
        // With both flags true, loading alone posts the install check, without showing the
        // handheld indicator.
        Assert.Contains("POST /tenku/installcheck.php form: d=myHash=000000000000&os=android&version=102", server.Requests);
        Assert.False(Handheld.indicatorShown);

        int succeeded = 0;
        // SuccessAction is static, so it is set to null again after the frames to keep counts from
        // reaching later tests.
        DataTransmission.SuccessAction = () => succeeded++;
        sender.StartCoroutine(DataTransmission.LogToServer(false, new PostData("device_type", "Host Device.26")));
        // The first argument picks the os value in the expected lines: false gives os=android and
        // true gives os=1.
        sender.StartCoroutine(DataTransmission.LogToServer(true, new PostData("clearstage", 3), new PostData("skipped", 1.5f)));
        EngineHost.Frames(2);
        DataTransmission.SuccessAction = null;

        List<string> requests = server.Requests;
        Assert.Contains(requests, r => r.StartsWith("POST /tenku/appli_log.php form: hash=") && r.EndsWith(" os=android device_type=Host Device.26"));
        Assert.Contains(requests, r => r.StartsWith("POST /tenku/appli_log.php form: hash=") && r.EndsWith(" os=1 clearstage=3"));
        Assert.Equal(2, succeeded);
    }

    [Fact]
    public void TheGetLogCarriesTheHashAndTheCallersFields()
    {
        LoadSender(false, false);
        // SetHash first stores the hash in PlayerPrefs, and the expected URL is built from that
        // stored value.
        DataTransmission.SetHash();
        int succeeded = 0;
        DataTransmission.SuccessAction = () => succeeded++;
        // The caller's fields follow hash and os in the query, in the order passed.
        sender.StartCoroutine(DataTransmission.IGetRequest(ServerExamination.BaseURL + "appli_log.php", false, new GetData("stage", 4), new GetData("hint", "on")));
        EngineHost.Frames(2);
        DataTransmission.SuccessAction = null;

        Assert.Contains("GET /tenku/appli_log.php ?hash=" + PlayerPrefs.GetString("hash") + "&os=android&stage=4&hint=on", server.Requests);
        Assert.Equal(1, succeeded);
    }

    [Fact]
    public void NoUploadWithoutTransmission()
    {
        // With transmission off, loading even with auto on must add no request.
        int before = server.Requests.Count;
        LoadSender(true, false);
        Assert.Equal(before, server.Requests.Count);
    }

    [Fact]
    public void TheServerCheckSwitchesToTheBackupAddressOnAnError()
    {
        LoadSender(false, false);
        string primary = ServerExamination.BaseURL;
        sender.StartCoroutine(ServerExamination.IRequestWWW());
        EngineHost.Frames(3);
        // On success the check is done and BaseURL stays on the primary address.
        Assert.True(ServerExamination.IsDone);
        Assert.Equal(primary, ServerExamination.BaseURL);
        Assert.Contains("GET /tenku/init_and.php ?version=102", server.Requests);

        var warnings = new List<string>();
        // Only warnings are kept; the handler is removed after the failing run so other tests are
        // unaffected.
        Action<LogType, string> record = (type, text) => { if (type == LogType.Warning) warnings.Add(text); };
        Debug.logged += record;
        // GAME_SERVER points at a closed port only inside this call, so the request fails. The
        // check is not done, BaseURL switches to the backup address and a warning is logged.
        GameServerFixture.Unreachable(() =>
        {
            sender.StartCoroutine(ServerExamination.IRequestWWW());
            EngineHost.Frames(3);
        });
        Debug.logged -= record;
        Assert.False(ServerExamination.IsDone);
        Assert.NotEqual(primary, ServerExamination.BaseURL);
        Assert.StartsWith("http://backup-server.example/", ServerExamination.BaseURL);
        Assert.Contains(warnings, w => w.StartsWith("エラーが発生しました。"));
    }
}
