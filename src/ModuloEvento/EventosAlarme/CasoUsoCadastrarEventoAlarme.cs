/*
 * Registers a new alarm event through two entry points: one lets the repository create the
 * identity, and the other takes the caller's identity and rejects it if that identity is already
 * stored. Both first turn the raw request fields into domain values and check that the name is
 * unique. They then share one private path that builds the aggregate, applies an optional default
 * value and adds it inside a unit of work. Every rejection returns a single event and stores
 * nothing.
 */
namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.EventosAlarme
{
    using Solribex.Dominio.Aplicacao;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using Solribex.Domain.Application;
    using Solribex.Domain.Application.Messaging;
    using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoAlarme;

    using  Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosAlarme;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosAlarme.Eventos;

    using  Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
    using  Solribex.Capacidade.Dominio.Estrutura.Modelo;

    using Solribex.Dominio.Modelo;

    internal sealed class CasoUsoCadastrarEventoAlarme : CommandHandler<CadastrarEventoAlarme>, CommandHandler<CadastrarEventoAlarmeComIdentidade>
    {
        private readonly RepositorioEventoAlarme repositorioEventoAlarme;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarEventoAlarme(RepositorioEventoAlarme repositorioEventoAlarme, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioEventoAlarme = repositorioEventoAlarme;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarEventoAlarme request, CancellationToken cancellationToken = default)
        {
            var atributos = new Atributos(request.Nome, request.UnidadeMedida, request.ValorPadrao);
            // Validation runs before an identity is created, so a duplicate name never uses up a
            // new identity.
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();

            if (erros != null) return erros;
            
            var identidade = await repositorioEventoAlarme.CriarNovaIdentidade(cancellationToken).NoSync();
            return await Handle(identidade, request, atributos, cancellationToken).NoSync();    
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarEventoAlarmeComIdentidade request, CancellationToken cancellationToken = default)
        {
            var atributos = new Atributos(request.Nome, request.UnidadeMedida, request.ValorPadrao);
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();

            if (erros != null) return erros;

            var identidade = new IdentidadeEventoAlarme(request.Identidade);
            // The identity check comes after the name check, so a request with both a taken name
            // and a taken identity reports only the name.
            var identidadeEncontrada = await repositorioEventoAlarme.Existe(identidade, cancellationToken).NoSync();

            if (identidadeEncontrada)
                return Resultado.Evento(new IdentidadeEventoAlarmeJaExiste(request.Identidade));

            // Passing a CadastrarEventoAlarmeComIdentidade where CadastrarEventoAlarme is expected
            // compiles only because the former converts implicitly to the latter. Only
            // IdentidadeTipo is read from it.
            return await Handle(identidade, request, atributos, cancellationToken).NoSync();    
        }

        /// <summary>
        /// Returns null when the name is free and a one-event result when it is taken. Callers
        /// treat any non-null value as the final answer.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            var nomeFoiEncontrado = await repositorioEventoAlarme.NomeExiste(atributos.Nome, cancellationToken).NoSync();
            if (nomeFoiEncontrado) return Resultado.Evento(new NomeEventoAlarmeJaExiste(atributos.Nome.Valor));

            return null;
        }

        private async Task<IEnumerable<EventMessage>> Handle(
            IdentidadeEventoAlarme identidade, 
            CadastrarEventoAlarme request,
            Atributos atributos,
            CancellationToken cancellationToken)
        {
            var eventoAlarme = new EventoAlarme(identidade, new IdentidadeTipoEventoAlarme(request.IdentidadeTipo), atributos.Nome, atributos.UnidadeMedida);
            // The default value is applied after construction, and only when one is present. The
            // events returned by AlterarValorPadrao are not used.
            if (atributos.ValorPadrao != null) eventoAlarme.AlterarValorPadrao(atributos.ValorPadrao);
            
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioEventoAlarme.Adicionar(eventoAlarme, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The registered event is built from the aggregate's own values, so it carries the
            // identity that was actually stored, whether the repository created it or the caller
            // supplied it.
            return Resultado.Evento(new EventoAlarmeCadastrado(eventoAlarme.Identidade.Valor, eventoAlarme.TipoEventoAlarme.Valor, eventoAlarme.Nome.Valor));
        }

        /// <summary>
        /// Converts the request's primitive fields into domain values once, so PreValidacao and the
        /// save path use the same instances. Conversion errors surface before any repository call;
        /// for example, a unit name absent from the domain enum makes Enum.Parse throw.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly NomeEntidade Nome;
            public readonly Estrutura.Modelo.UnidadeMedida UnidadeMedida;
            public readonly Estrutura.Modelo.ValorPadrao ValorPadrao;

            public Atributos(string nome, Solribex.Capacidade.Aplicacao.Estrutura.Mensagens.UnidadeMedida unidadeMedida, float? valorPadrao)
            {
                Nome = new NomeEntidade(nome);
                UnidadeMedida = (Estrutura.Modelo.UnidadeMedida)Enum.Parse(typeof(Estrutura.Modelo.UnidadeMedida), unidadeMedida.ToString());
                ValorPadrao = valorPadrao.HasValue ? new ValorPadrao(valorPadrao.Value) : null;
            }
        }
    }
}
