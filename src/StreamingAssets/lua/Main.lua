-- The lobby's Lua entry. LuaManager runs this file (off the main thread: it only defines), then calls
-- Main.SetBigVersionUpdateFlag and Main.Start; the app's events come to the other functions.
Main = {}

local function log(text)
  LuaFramework.Util.Log("[Lua] " .. text)
end

function Main.SetBigVersionUpdateFlag(updated)
  Main.bigVersionUpdated = updated
  log("Main.SetBigVersionUpdateFlag " .. tostring(updated))
end

function Main.Start()
  log("Main.Start")
end

function Main.OnPause()
  log("Main.OnPause")
end

function Main.OnResume()
  log("Main.OnResume")
end

function Main.OnMenuBack()
  log("Main.OnMenuBack")
end

function Main.OnPayResponse(data)
  log("Main.OnPayResponse " .. tostring(data))
end
