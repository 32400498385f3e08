// The missing part of the first commit's EstruturaDeDados: it is compiled into the use-case assembly (src/).
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVersionamento.AgregadoVersao;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloVersionamento.Versionamento
{
    internal sealed partial class EstruturaDeDados
    {
        /// <summary>Brings an older database to the current structure: makes what it lacks, then records the new version.</summary>
        public async Task MigrarDados(Version versaoAntiga, Version versaoNova, CancellationToken cancellationToken)
        {
            await CriarEstrutura(cancellationToken).NoSync();
            foreach (var repositorioVersao in repositorios.OfType<RepositorioVersao>())
                await repositorioVersao.Salvar(new Versao(versaoNova), cancellationToken.ToWorkContext()).NoSync();
        }
    }
}
