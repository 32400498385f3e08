/*
 * Brings the data store up to the current version. With no stored version it creates the
 * structure, optionally seeds initial data and records the current version, reporting
 * DadosInicializados. With an older version it asks the aggregate to move to the current one and,
 * when that is a real change, migrates data from the old value to the new one and reports
 * DadosAtualizados.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVersionamento.Versionamento;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVersionamento.AgregadoVersao;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Aplicacao.Versionamento;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloVersionamento.Versionamento
{
    internal sealed class CasoUsoInicializarDados : CommandHandler<InicializarDados>
    {
        private readonly RepositorioVersao repositorioVersao;
        private readonly EstruturaDeDados estruturaDeDados;

        public CasoUsoInicializarDados(RepositorioVersao repositorioVersao, EstruturaDeDados estruturaDeDados)
        {
            this.repositorioVersao = repositorioVersao;
            this.estruturaDeDados = estruturaDeDados;
        }

        public async Task<IEnumerable<EventMessage>> Handle(InicializarDados request, System.Threading.CancellationToken cancellationToken)
        {
            var versao = await repositorioVersao.Restaurar(cancellationToken).NoSync();
            if (versao == null)
            {
                // No version record is treated as a fresh store: the structure is created first,
                // seeding follows, and the version record is added last.
                versao = new Versao(Versao.VersaoAtual);
                await estruturaDeDados.CriarEstrutura(cancellationToken).NoSync();
                // Seeding happens only when the request's PreencherComDados is true.
                if (request.PreencherComDados) await estruturaDeDados.PreencherDadosIniciais(cancellationToken).NoSync();
                await repositorioVersao.Adicionar(versao, cancellationToken.ToWorkContext()).NoSync();
                return Resultado.Evento(new Aplicacao.Campo.Mensagens.ModuloVersionamento.Versionamento.Eventos.DadosInicializados(versao.Valor.ToString()));
            }
            // The old value must be read before Atualizar changes versao.Valor, so MigrarDados
            // receives both ends of the upgrade.
            var versaoAntiga = versao.Valor;
            var eventos = versao.Atualizar(Versao.VersaoAtual);
            // Already at the current version: no migration runs and no events are returned.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;
            await estruturaDeDados.MigrarDados(versaoAntiga, versao.Valor, cancellationToken).NoSync();
            return Resultado.Evento(new Aplicacao.Campo.Mensagens.ModuloVersionamento.Versionamento.Eventos.DadosAtualizados(versao.Valor.ToString()));
        }
    }
}
